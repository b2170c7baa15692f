/*
 * Reads rows from one table of the "ToukiboDB" connection, either all rows or those matching given
 * query expressions. Each row becomes a ToukiJohoSyougyou object, and the objects are gathered in
 * a ToukiJohoDataListBase. The parameterless overload passes null to the filtered one, which then
 * applies no filter.
 */
using System.Collections.Generic;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;

namespace JalsaLia.QUABEVIK.ToukiJoho
{
    /// <summary>
    /// 登記情報事務所の商業データを取扱うクラスです
    /// </summary>
    public class ToukiJohoSyougyouManager
    {
        #region プロパティ

        private string CONNECTION_NAME = "ToukiboDB";
        private string TABLE_NAME = "TJSyougyou";

        private static ILog Log = Logger.GetLog(typeof(ToukiJohoSyougyouManager));

        public string AppID { get { return LglTopicsService.Instance.KitManifestAppID; } }

        #endregion プロパティ

        #region パブリック メソッド

        /// <summary>
        /// 登記情報事務所のリストを取得します。
        /// </summary>
        /// <returns>登記情報事務所のリスト</returns>
        public ToukiJohoDataListBase GetToukiJohoList()
        {
            return GetToukiJohoList(null);
        }
        /// <summary>
        /// 登記情報事務所のリストを取得します。
        /// </summary>
        /// <param name="expressions">条件式</param>
        /// <returns>登記情報事務所のリスト</returns>
        public ToukiJohoDataListBase GetToukiJohoList(List<QueryExpression> expressions)
        {
            // A provider is fetched from the shared pool on every call, and nothing is cached in
            // the instance.
            var p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            var condition = new QueryCondition();
            condition.TableName = TABLE_NAME;

            if (expressions != null)
            {
                // Expressions are added in list order. A null list leaves the condition without
                // any expression.
                foreach (var item in expressions) { condition.AddExpression(item); }
            }

            var ret = p.Get(condition);

            var toukiJohoList = new ToukiJohoDataListBase();
            foreach (var kv in ret)
            {
                var df = new ToukiJohoSyougyou();
                // Each key-value row fills a fresh object, so identical rows still give separate
                // list entries.
                df.FromKVBag(kv);
                toukiJohoList.Add(df);
            }
            return toukiJohoList;
        }

        #endregion パブリック メソッド
    }
}
