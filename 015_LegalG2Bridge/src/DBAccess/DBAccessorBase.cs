using JalsaLia.Database;
using JalsaLia.Util;
using System.Collections.Generic;
using Legal.G2Bridge.G2Storage;

namespace Legal.G2Bridge.DBAccess
{
    /// <summary>
    /// Static helpers shared by the DB accessors. Every query goes through the provider named by
    /// this class's CONNECTION_NAME field.
    /// </summary>
    public class DBAccessorBase
    {
        public static string CONNECTION_NAME = string.Empty;

        /// <summary>
        /// A null expression list adds no conditions, so the whole table is read.
        /// </summary>
        public static IKVBagList GetKVBagList(string tableName, List<QueryExpression> expressions)
        {
            // This always reads DBAccessorBase.CONNECTION_NAME. A derived class declaring its own
            // CONNECTION_NAME hides it and does not change it.
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            QueryCondition qc = new QueryCondition();
            qc.TableName = tableName;
            if (expressions != null)
            {
                foreach (QueryExpression qe in expressions)
                {
                    qc.AddExpression(qe);
                }
            }
            return provider.Get(qc);
        }
    }
}
