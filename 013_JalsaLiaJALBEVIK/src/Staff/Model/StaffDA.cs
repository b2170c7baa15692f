/*
 * Reads rows from the Staff table through the pooled connection named NgmMain and wraps each row
 * as a StaffEntity. GetList() builds a condition that holds only the not-deleted filter and passes
 * it to GetList(QueryCondition), which fetches the rows as key-value bags. The filter methods
 * return new QueryExpression lists for callers to merge into their own conditions.
 */
using System;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Database;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2Storage;

namespace JalsaLia.JALBEVIK.Staff.Model
{
    public class StaffDA : IStaffConditionProvider
    {
        #region 定数

        private static readonly string CONNECTION_NAME = "NgmMain";
        private static readonly string TBL_STAFF = "Staff";

        #endregion
        #region 設定取得系

        /// <summary>
        /// 全件、ほとんど使われないかもしれない
        /// </summary>
        /// <returns></returns>
        public IList<StaffEntity> GetList()
        {
            QueryCondition cond = new QueryCondition();
            cond.TableName = TBL_STAFF;
            // Without this filter the parameterless call would also return deleted staff.
            cond.MergeExpressions(GetNotDeletedOption());

            return this.GetList(cond);
        }

        /// <summary>
        /// 条件指定の取得
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        public IList<StaffEntity> GetList(QueryCondition cond)
        {
            // The result is empty, not null, when no rows match.
            List<StaffEntity> list = new List<StaffEntity>();

            // The provider is taken from the pool again on every call.
            IDBProvider provider = GetProvider();
            IKVBagList kvbList = provider.Get(cond);

            // Each key-value bag is one row and becomes one entity.
            foreach (IKVBag kvb in kvbList)
            {
                StaffEntity entity = new StaffEntity(kvb);
                list.Add(entity);
            }
            return list;
        }

        #endregion
        #region 内部

        /// <summary>
        /// If the pool throws, the exception is logged and null is returned.
        /// </summary>
        private IDBProvider GetProvider()
        {
            IDBProvider provider = null;
            try
            {
                provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            }
            catch (Exception e)
            {
                _log.Write(e);
            }
            return provider;
        }

        #endregion
        #region IConditionProvider


        /// <summary>
        /// Each call builds a new one-item list, so a caller can merge or change it without
        /// affecting other callers.
        /// </summary>
        public IList<QueryExpression> GetNotDeletedOption()
        {
            List<QueryExpression> list = new List<QueryExpression>();
            // A row counts as not deleted unless StaffDelFlag is 1.
            list.Add(QueryExpression.Create("StaffDelFlag",QueryOperator.NumEqual ,"1",true));
            return list;
        }

        /// <summary>
        /// Returns a new one-item list with the given text passed straight into the condition.
        /// </summary>
        public IList<QueryExpression> GetQualificationOption(string qualification)
        {
            // The qualification text must equal the 資格 column.
            List<QueryExpression> list = new List<QueryExpression>();
            //資格ではMATCHが使えない
            list.Add(QueryExpression.Create("資格", QueryOperator.StringEqual, qualification));
            return list;
        }

        #endregion
        #region ログ
        private static readonly ILog _log = Logger.GetLog(typeof(StaffDA));

        #endregion

    }
}
