/*
 * Hands out and stores per-owner ID counters kept in the ID table of the NgmID connection, one row
 * per ClassName holding its IDValue. The Instance singleton fixes the connection, table and field
 * names when it is constructed. GetNextIDStr takes a transactional recordset path for IG2Database
 * providers and a locked select-then-update path for others. Both return the stored value and
 * write back that value plus one, so the stored value is the next ID to be issued. GetCurIDStr
 * reads that value and SetIDStr overwrites or creates it; failures are logged and returned as an
 * empty string or false.
 */
using System;
using System.Data;

using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.Database;
using Legal.G2Bridge.G2Storage.Provider;
using Legal.G2Bridge.G2Storage.ResourceLock;

namespace Legal.G2Bridge.G2Storage.G2Serv
{
    public class NgmIdServ
    {
        // なごみ用IDテーブル
        const string CONNECTION_JALBEVIK = "NgmID";
        const string TABLE_JALBEVIK = "ID";
        const string FIELD_OWNER_JALBEVIK = "ClassName";
        const string FIELD_VALUE_JALBEVIK = "IDValue";

        string _connectionName = CONNECTION_JALBEVIK;
        string _tableName = TABLE_JALBEVIK;
        string _fieldName_Owner = FIELD_OWNER_JALBEVIK;
        string _fieldName_Value = FIELD_VALUE_JALBEVIK;

        static ILog Log = Logger.GetLog(typeof(G2IdServ));
        static object _lock = new object();
        private static NgmIdServ _instance = null;

        NgmIdServ()
        {
            // Any AppID other than JALBEVIK keeps the same defaults the fields were given.
            switch (G2ENV.LglTopicsService.Instance.AppID.ToUpper())
            {
                case "JALBEVIK":
                    _connectionName = CONNECTION_JALBEVIK;
                    _tableName = TABLE_JALBEVIK;
                    _fieldName_Owner = FIELD_OWNER_JALBEVIK;
                    _fieldName_Value = FIELD_VALUE_JALBEVIK;
                    break;
            }
        }

        /// <summary>
        /// Builds the instance on first access while _instance is null; the constructor reads the
        /// AppID from LglTopicsService.
        /// </summary>
        public static NgmIdServ Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        _instance = new NgmIdServ();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Any exception, including one from GetProvider, is logged and yields an empty string, as
        /// do failures inside either path, so callers must treat an empty result as failure.
        /// </summary>
        public string GetNextIDStr(string objName)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                IG2Database g2db = provider as IG2Database;
                if (g2db != null)
                {
                    return GetNextIDStrG2(g2db, objName);
                }
                else
                {
                    return GetNextIDStrNext(provider, objName);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Read and update are separate statements with no transaction, so they run under the
        /// edit lock "ID-&lt;OWNER&gt;".
        /// </summary>
        private string GetNextIDStrNext(IDBProvider provider, string objName)
        {
            try
            {
                // The lock name uses the upper-cased owner name, so "order" and "ORDER" share one
                // lock. A null objName throws here and is caught below.
                string idKey = string.Format("ID-{0}", objName.ToUpper());
                using (IG2ResourceLock lockObj = G2ResourceLockMgr.Instance.GetEditLockObject(idKey, "IDの更新"))
                {
                    // If the lock cannot be taken, the lock's last error, if there is one, is
                    // logged and no ID is issued.
                    if (!lockObj.LockResource(100))
                    {
                        if (lockObj.GetLastError() != null)
                        {
                            Log.Write(lockObj.GetLastError());
                        }
                        return string.Empty;
                    }
                    using (IDBRecordReader reader = provider.ExecuteQuery(MakeSelectQueryStr(objName)))
                    {
                        if (reader.IsEnd)
                        {
                            throw new Exception(objName + "が登録されていない");
                        }

                        // Returns the value read, not the incremented one: a stored "41" is
                        // returned and "42" is written back. A non-numeric value or a failed
                        // update raises an exception, which is logged and turned into an empty
                        // result.
                        string idStr = reader.GetValue(_fieldName_Value);
                        long idNo;
                        if (long.TryParse(idStr, out idNo))
                        {
                            idNo++;
                            if (!provider.Execute(MakeUpdateQueryStr(objName, idNo.ToString())))
                            {
                                throw new Exception(objName + "の登録に失敗しました");
                            }
                        }
                        else
                        {
                            throw new Exception(objName + "の登録値が不正です");
                        }

                        return idStr;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return string.Empty;
            }
        }


        /// <summary>
        /// The recordset is opened with true as its second argument and updated through SetValue
        /// inside a transaction. CommitTransaction is in finally, so it runs on both the success
        /// path and the exception path. As above, a stored "41" comes back and "42" is stored.
        /// </summary>
        public string GetNextIDStrG2(IG2Database database, string objName)
        {
            if (database == null) return string.Empty;
            string idStr = string.Empty;
            try
            {
                database.StartTransaction();

                using (IG2Recordset rs = database.OpenRecordset(MakeSelectQueryStr(objName), true))
                {
                    if (rs.IsEnd)
                    {
                        throw new Exception(objName + "が登録されていない");
                    }

                    idStr = rs.GetValue(_fieldName_Value);
                    long idNo;
                    if (long.TryParse(idStr, out idNo))
                    {
                        rs.SetValue(_fieldName_Value, (++idNo).ToString());
                    }
                    else
                    {
                        throw new Exception(objName + "の登録値が不正です");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return string.Empty;
            }
            finally
            {
                database.CommitTransaction();
            }

            return idStr;
        }

        /// <summary>
        /// Returns the stored IDValue unchanged, which is the value the next GetNextIDStr call
        /// would return. A missing row is logged and gives an empty string.
        /// </summary>
        public string GetCurIDStr(string objName)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeSelectQueryStr(objName)))
                {
                    if (reader.IsEnd)
                    {
                        throw new Exception(objName + "に対するエントリがない");
                    }

                    return reader.GetValue(_fieldName_Value);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Updates the owner's row when it exists and inserts one otherwise. Execute's results are
        /// not checked, so true only means that no exception was thrown.
        /// </summary>
        public bool SetIDStr(string objName, string nextIDStr)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(_connectionName);
                using (IDBRecordReader reader = provider.ExecuteQuery(MakeSelectQueryStr(objName)))
                {
                    if (reader.IsEnd)
                    {
                        provider.Execute(MakeInsertQueryStr(objName, nextIDStr));
                    }
                    else
                    {
                        provider.Execute(MakeUpdateQueryStr(objName, nextIDStr));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null stays null, which string.Format writes as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Table and field names go into the SQL unescaped and come only from the constants set in
        /// the constructor; only values pass through EscapeSql.
        /// </summary>
        private string MakeSelectQueryStr(string objName)
        {
            string querySql = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", _tableName, _fieldName_Owner, EscapeSql(objName));
            return querySql;
        }
        private string MakeUpdateQueryStr(string objName, string objValue)
        {
            string querySql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} ='{4}'", _tableName, _fieldName_Value, EscapeSql(objValue), _fieldName_Owner, EscapeSql(objName));
            return querySql;
        }
        private string MakeInsertQueryStr(string objName, string objValue)
        {
            string querySql = string.Format("INSERT INTO {0} ({1},{2}) VALUES ('{3}','{4}')", _tableName, _fieldName_Owner, _fieldName_Value, EscapeSql(objName), EscapeSql(objValue));
            return querySql;
        }
        private string MakeLockQueryStr(string objName)
        {
            string querySql = string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} ='{4}'", _tableName, _fieldName_Owner, EscapeSql(objName), _fieldName_Owner, EscapeSql(objName));
            return querySql;
        }

    }
}
