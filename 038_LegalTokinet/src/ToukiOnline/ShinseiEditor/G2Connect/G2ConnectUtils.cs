/*
 * Holds static helpers for reading table rows through a pooled database provider and for building
 * the folder path of stored register data. Get builds a QueryCondition for one table, adds any
 * given expressions, and returns the provider's result list. GetToukiboDataPath derives a
 * two-character subfolder from the id and expands the $(UsrDataDir) symbol through SymbolMap.
 */
using JalsaLia.Database;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2ENV;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.G2Connect
{
    class G2ConnectUtils
    {
        #region DBAccess
        #region CONSTANT const
        public const string CONNECTION_ToukiboDB = "ToukiboDB";
        public const string TABLE_Bukken = "Bukken";
        public const string TABLE_TJFudousan = "TJFudousan";
        public const string TABLE_TJSyougyou = "TJSyougyou";
        #endregion // CONSTANT

        public static IKVBagList Get(string connectionName, string tableName, QueryExpression[] expressions)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider(connectionName);
            QueryCondition cond = new QueryCondition();
            cond.TableName = tableName;
            // A null expressions array is allowed and simply adds no conditions.
            if (expressions != null)
            {
                foreach (QueryExpression expr in expressions)
                {
                    cond.AddExpression(expr);
                }
            }
            IKVBagList result = provider.Get(cond);
            return result;
        }
        #endregion // DBAccess

        #region 登記簿添付情報取得

        public static string GetToukiboDataPath(string category, string id)
        {
            string oneid = id;
            // The subfolder is the id's last two characters, left-padded with a zero: "7" gives
            // "07" and "12345" gives "45", while the full id remains the last path segment. An
            // empty id stays empty, and a null id throws here.
            if (oneid.Length == 1)
            {
                oneid = "0" + oneid;
            }
            if (oneid.Length > 2)
            {
                oneid = oneid.Substring(oneid.Length - 2);
            }
            //$(UsrDataDir)Toukibo\対象不動産\XX\XXXXXXXX_7\YYYYYYY
            string format = "$(UsrDataDir)Toukibo\\" + category + "\\" + oneid + "\\" + id;
            string filepath = SymbolMap.Instance.GetEvalString(format);
            return filepath;
        }
        #endregion // 登記簿添付情報取得
    }
}
