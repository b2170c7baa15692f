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
        /// A null expression list adds no conditions, so the whole table is read. A derived class
        /// passes its own CONNECTION_NAME; without one, DBAccessorBase.CONNECTION_NAME is used.
        /// </summary>
        public static IKVBagList GetKVBagList(string tableName, List<QueryExpression> expressions, string connectionName = null)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(connectionName ?? CONNECTION_NAME);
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
