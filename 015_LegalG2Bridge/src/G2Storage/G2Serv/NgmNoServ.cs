/*
 * Issues per-class numbers from the No table of the NgmID connection. Each ClassName has a counter
 * row (ValueType 255) with NoValue, Prefix, Format and Suffix, and may have pushed-back rows
 * (ValueType 1) holding numbers to reuse. GetNextNo reads the class's rows ordered by ValueType
 * and then NoValue, so a pushed-back number is handed out and removed before the counter is
 * formatted and advanced. PushBackNoStr adds numbers to reuse, SetNextNoStr sets the counter, and
 * GetCurrentNo reads it.
 */
using System;
using System.Data;

using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.Database;
using Legal.G2Bridge.G2Storage.Provider;

namespace Legal.G2Bridge.G2Storage.G2Serv
{
    public class NgmNoServ
    {
        // なごみ用IDテーブル
        const string CONNECTION_JALBEVIK = "NgmID";
        const string TABLE_JALBEVIK = "No";
        const string FIELD_CLASS = "ClassName";
        const string FIELD_VALUETYPE = "ValueType";
        const string FIELD_NO = "NoValue";
        const string FIELD_PREFIX = "Prefix";
        const string FIELD_SUFFIX = "Suffix";
        const string FIELD_FORMAT = "Format";

        string _connectionName = CONNECTION_JALBEVIK;
        string _tableName = TABLE_JALBEVIK;

        static ILog _log = Logger.GetLog(typeof(NgmNoServ));
        static object _lock = new object();
        private static NgmNoServ _instance = null;


        NgmNoServ()
        {
            try
            {
                switch (G2ENV.LglTopicsService.Instance.AppID.ToUpper())
                {
                    case "JALBEVIK":
                        _connectionName = CONNECTION_JALBEVIK;
                        _tableName = TABLE_JALBEVIK;
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the instance on first access while _instance is null. The constructor swallows
        /// any error from reading the AppID and keeps the default names.
        /// </summary>
        public static NgmNoServ Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        _instance = new NgmNoServ();
                    }
                }
                return _instance;
            }
        }

       
        // 現在のNo取得
        public string GetCurrentNo(string className)
        {
            // Reads only the counter row and returns its raw NoValue, without Prefix, Format or
            // Suffix, so the result can differ from the string GetNextNo would return. Pushed-back
            // rows are ignored.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeNoSelectQueryStr(className, 255)))
                {
                    if (reader.IsEnd)
                    {
                        throw new Exception(className + "に対するエントリがない");
                    }

                    return reader.GetValue(FIELD_NO);
                }
            }
            catch (Exception ex)
            {
                _log.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The transactional recordset path is used only for an IG2Database provider whose IsDAO is
        /// true; every other provider goes through getNextNo_Next. An empty string means failure.
        /// </summary>
        public string GetNextNo(string className)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);

                IG2Database g2db = provider as IG2Database;
                if (g2db != null && g2db.IsDAO)
                {
                    return getNextNo_G2(g2db, className);
                }
                else
                {
                    return getNextNo_Next(provider, className);
                }
            }
            catch (Exception ex)
            {
                _log.Write(ex);
                return string.Empty;
            }
        }

        
        // No Get用のPushBack
        public bool PushBackNoStr(string objName, string pushBackNoStr)
        {
            // A ValueType 1 row is added only when no row of this class, the counter included,
            // already has that NoValue, so pushing the same number twice stores it once. The given
            // string is stored as is and later returned as is, without Prefix, Format or Suffix.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeNoPushBackQueryStr(objName, pushBackNoStr)))
                {
                    if (reader.IsEnd)
                    {
                        provider.Execute(MakeNoInsertQueryStr(objName, pushBackNoStr, 1));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Write(new Exception("PushBackNoStrで登録失敗", ex));

                return false;
            }
        }


        // No Get用
        public bool SetNextNoStr(string objName, string nextNoStr)
        {
            // Inserts a counter row (ValueType 255) when none exists; otherwise it rewrites
            // NoValue from its current value to nextNoStr. Execute results are not checked, so
            // true only means that no exception occurred.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeNoSelectQueryStr(objName, 255)))
                {
                    if (reader.IsEnd)
                    {
                        provider.Execute(MakeNoInsertQueryStr(objName, nextNoStr, 255));
                    }
                    else
                    {
                        string no = reader.GetValue(FIELD_NO);
                        provider.Execute(MakeNoUpdateQueryStr(objName, no, nextNoStr));
                    }
               }
               return true;
            }
            catch (Exception ex)
            {
                _log.Write(new Exception("SetNextNoStrで登録失敗", ex));
                return false;
            }
        }





        // 次のNo取得
        private string getNextNo_G2(IG2Database database, string className)
        {
            // The recordset is opened with true as its second argument and changed inside a
            // transaction. CommitTransaction is in finally, so it runs on both the success path
            // and the exception path.
            if (database == null) return string.Empty;
            string no = string.Empty;
            try
            {
                database.StartTransaction();
                // Because of the ORDER BY in MakeNoQueryStr, the first row is the lowest
                // pushed-back number when any exist, and the counter row otherwise.
                using (IG2Recordset rs = database.OpenRecordset(MakeNoQueryStr(className), true))
                {
                    if (rs.IsEnd)
                    {
                        throw new Exception(className + "が登録されていない");
                    }

                    switch (rs.GetValue(FIELD_VALUETYPE))
                    {
                        case "1": // PushBackNoテーブルから取得
                            no = rs.GetValue(FIELD_NO);
                            // Removes the pushed-back row so the number is not issued again; the
                            // counter row is left unchanged.
                            rs.RemoveCurrentElement();
                            break;
                        case "255": // ID情報から取得
                            int noInt = CastUtility.ToInt(rs.GetValue(FIELD_NO));
                            // A -1 from CastUtility.ToInt is rejected, and the exception ends in
                            // an empty return.
                            if (noInt == -1)
                            {
                                throw new Exception(className + "のNoValue値が不正です。数値ではありません");
                            }
                            // Example: Prefix "A", Format "0000", NoValue 7 and Suffix "-X" give
                            // "A0007-X", and 8 is written back to the counter.
                            no = rs.GetValue(FIELD_PREFIX) + noInt.ToString(rs.GetValue(FIELD_FORMAT)) + rs.GetValue(FIELD_SUFFIX);
                            ++noInt;
                            rs.SetValue(FIELD_NO, noInt.ToString());
                            break;
                        default:
                            throw new Exception(className + "のValueType値が不正です");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Write(ex);
                return string.Empty;
            }
            finally
            {
                database.CommitTransaction();
            }

            return no;
        }


        // 次のNo取得
        private string getNextNo_Next(IDBProvider provider, string className)
        {
            // The select and the following delete or update run as separate statements through the
            // provider, with no transaction or lock in this method.
            string no = string.Empty;
            int noInt;
            try
            {
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeNoQueryStr(className)))
                {
                    if (reader.IsEnd)
                    {
                        throw new Exception(className + "が登録されていない");
                    }

                    switch (reader.GetValue(FIELD_VALUETYPE))
                    {
                        case "1": // PushBackNoテーブルから取得
                            no = reader.GetValue(FIELD_NO);
                            // Deletes the returned rows of that class and value, never the
                            // counter.
                            if (!provider.Execute(MakeNoDeleteQueryStr(className, no)))
                            {
                                throw new Exception(className + "の削除に失敗しました");
                            }
                            break;
                        case "255": // ID情報から取得
                            // A -1 result is rejected as an invalid stored value, and the caught
                            // exception turns it into an empty return.
                            noInt = CastUtility.ToInt(reader.GetValue(FIELD_NO), -1);
                            if (noInt == -1)
                            {
                                throw new Exception(className + "の登録値が不正です");
                            }
                            // Formatting is the same as in getNextNo_G2: Prefix "A", Format
                            // "0000", NoValue 7 and Suffix "-X" give "A0007-X", and the counter is
                            // updated from 7 to 8.
                            no = reader.GetValue(FIELD_PREFIX) + noInt.ToString(reader.GetValue(FIELD_FORMAT)) + reader.GetValue(FIELD_SUFFIX);
                            // The WHERE on the old NoValue targets the row that still holds the
                            // number just read. A false result from Execute becomes an exception
                            // and an empty return.
                            if (!provider.Execute(MakeNoUpdateQueryStr(className, noInt.ToString(), (noInt+1).ToString())))
                            {
                                throw new Exception(className + "の登録に失敗しました");
                            }
                            break;
                        default:
                            throw new Exception(className + "のType値が不正です");
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Write(ex);
                return string.Empty;
            }

            return no;
        }


        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal. Null
            // stays null, which string.Format writes as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Sorting by ValueType and then NoValue puts pushed-back numbers (1) before the counter
        /// (255), with the lowest NoValue first under the column's own ordering.
        /// </summary>
        private string MakeNoQueryStr(string className)
        {
            string querySql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' ORDER BY {3}, {4}",
                                 _tableName, FIELD_CLASS, EscapeSql(className), FIELD_VALUETYPE, FIELD_NO);
            return querySql;
        }
        private string MakeNoUpdateQueryStr(string className, string oldNo, string newNo)
        {
            string querySql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}' AND {5} = '{6}'",
                                 _tableName, FIELD_NO, EscapeSql(newNo), FIELD_CLASS, EscapeSql(className), FIELD_NO, EscapeSql(oldNo));
            return querySql;
        }
        private string MakeNoDeleteQueryStr(string className, string numberValue)
        {
            // Restricted to ValueType 1, so the delete cannot remove a counter row that holds the
            // same value.
            string querySql = string.Format("DELETE FROM {0} WHERE {1} = '{2}' AND {3} = '{4}' AND {5} = 1",
                                 _tableName, FIELD_CLASS, EscapeSql(className), FIELD_NO, EscapeSql(numberValue), FIELD_VALUETYPE);
            return querySql;
        }
        private string MakeNoPushBackQueryStr(string className, string numberValue)
        {
            // Matches any ValueType, so PushBackNoStr also finds the counter row when it holds the
            // same value.
            string querySql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = '{4}'",
                                 _tableName, FIELD_CLASS, EscapeSql(className), FIELD_NO, EscapeSql(numberValue));
            return querySql;
        }
        private string MakeNoSelectQueryStr(string className, long valueType)
        {
            // valueType is written unquoted as a number; the callers in this class pass 255 for
            // the counter row.
            string querySql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = {4}",
                                _tableName, FIELD_CLASS, EscapeSql(className), FIELD_VALUETYPE, valueType);
            return querySql;
        }
        private string MakeNoInsertQueryStr(string className, string numberValue, long valueType)
        {
            // Only ClassName, NoValue and ValueType are written; Prefix, Suffix and Format are not
            // set by this insert.
            string querySql = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ('{4}','{5}',{6})",
                                _tableName, FIELD_CLASS, FIELD_NO, FIELD_VALUETYPE, EscapeSql(className), EscapeSql(numberValue), valueType);
            return querySql;
        }
        private string MakeNoLockQueryStr(string className, string numberValue)
        {
            string querySql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}' AND {5} = '{6}'",
                                 _tableName, FIELD_CLASS, EscapeSql(className), FIELD_CLASS, EscapeSql(className), FIELD_NO, EscapeSql(numberValue));
            return querySql;
        }
    }

    
}
