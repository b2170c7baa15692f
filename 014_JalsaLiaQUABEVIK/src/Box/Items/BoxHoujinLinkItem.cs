/*
 * Loads and saves one row of the R_BoxListHoujin table in TkrDB through the inherited bag: the
 * box-id constructor copies in the first matching row, and Save writes the whole bag back after a
 * version check.
 */
using System;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.QUABEVIK.Driver;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.Items {
    public class BoxHoujinLinkItem : BaseItem {
        public BoxHoujinLinkItem() {
        }

        public BoxHoujinLinkItem(string boxId) {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
            QueryCondition query = new QueryCondition();
            query.TableName = "R_BoxListHoujin";
            query.AddExpression("lngBoxID", QueryOperator.NumEqual, boxId, false);            
            using (IDBRecordReader reader = provider.ExecuteQuery(query)) {
           
                // With no matching row the bag stays empty, so every indexer read returns an empty
                // string.
                if (!reader.IsEnd) {
                    DataPackage.CopyFrom(reader.GetContent());
                }
            }
        }

        /// <summary>
        /// QuabeVik DBのR_BoxListHoujinテーブルに値を保存します
        /// </summary>
        /// <exception cref="Exception">QuabeVik.dbがアップデート中です</exception>
        public bool Save() {
            // バージョン確認
            UpdateCheckerUtil.CheckDSVersion();

            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
            // Reached only when CheckDSVersion did not throw for an update in progress; the
            // boolean from provider.Set is passed back unchanged.
            if (!provider.Set("R_BoxListHoujin", DataPackage)) {
                return false;
            }
            return true;
        }
    }
}
