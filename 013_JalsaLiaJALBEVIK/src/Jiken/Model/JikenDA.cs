/*
 * Reads and writes case records through the IDBProvider registered as "NgmMain" in the connection
 * pool. The condition helpers, also exposed through IJikenConditionProvider, build query
 * expressions, and Get turns the single matching JikenBase record into a JikenEntity. Set writes
 * one key-value bag of the entity into both the JikenBase and JikenSheet tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JalsaLia.Database;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Util.Logging;

namespace JalsaLia.JALBEVIK.Jiken.Model
{
    //案件データアクセス
    public class JikenDA : IJikenConditionProvider
    {
        private const string TBL_JIKEN_BASE = "JikenBase";
        private const string TBL_JIKEN_SHEET = "JikenSheet";

        //非破棄処理の条件提供を行う
        public IList<QueryExpression> GetNotDeletedCondition()
        {
            IList<QueryExpression> queryWhereExps = new List<QueryExpression>();
            // A single expression comparing BaseDelFlag numerically with "1".
            queryWhereExps.Add(QueryExpression.Create("BaseDelFlag", QueryOperator.NumEqual, "1",true));
            return queryWhereExps;
        }

        //事件IDで絞る
        public IList<QueryExpression> GetSpecificIDCondition(string baseid)
        {
            IList<QueryExpression> queryWhereExps = new List<QueryExpression>();
            // The base ID string is passed unchanged into a numeric equality on BaseID.
            queryWhereExps.Add(QueryExpression.Create("BaseID", QueryOperator.NumEqual, baseid));
            return queryWhereExps;
        }

        //プロバイダ提供タイトルにしたがって取得
        private IDBProvider _prov = G2ConnectionPool.Instance.GetProvider("NgmMain");

        /// <summary>
        /// Case type 101 makes the service open "JikenEdit_Nini" and import clients as "任意整理債務者".
        /// </summary>
        public const int JIKEN_TYPEID_NINI = 101;

        private static ILog _log = Logger.GetLog(typeof(JikenDA));

        #region load/save/delete
        //Idから該当データを取得する
        public JikenEntity Get(string baseid)
        {
            //返却用値
            JikenEntity res = null;

            // Any exception is logged and yields null, the same as no matching record, so callers
            // cannot tell a failed query from a missing case.
            try
            {
                //DB操作の条件を設定する
                QueryCondition qCustExp = new QueryCondition();
                qCustExp.TableName = TBL_JIKEN_BASE;
                qCustExp.MergeExpressions(GetSpecificIDCondition(baseid));

                //DBアクセスの実処理
                IKVBag data = _prov.GetSingleRecord(qCustExp);

                //返却値の設定を行う
                if (data != null)
                {
                    JikenEntity ent = new JikenEntity();
                    ent.FromKVBag(data);
                    res = ent;
                }
            }
            catch (Exception e)
            {
                _log.Write(e);
            }
            return res;
        }

        //データを設定する
        public bool Set(JikenEntity js)
        {
            //事件ベースがなかったら保存を行わない
            if (js == null)
                return false;

            //処理結果返却
            bool res = true;

            //中身を設定する
            js.Update = DateTime.Today;
            // Update is stamped with today's date, without a time, before serialising, so both
            // tables receive it.
            IKVBag data = js.ToKVBag();

            //ベーステーブルに保存を行う
            res &= _prov.Set(TBL_JIKEN_BASE, data);

            //シートテーブルに保存を行う
            res &= _prov.Set(TBL_JIKEN_SHEET, data);

            // `&=` always evaluates its right side, so the sheet table is written even when the
            // base write failed; the result is true only if both writes succeeded.
            return res;
        }

        #endregion
    }
}
