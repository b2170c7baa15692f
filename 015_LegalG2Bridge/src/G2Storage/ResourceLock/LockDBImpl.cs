/*
 * Keeps locks as rows in the LockInfo and LockInfoMulti tables of the LockDB connection. Each row
 * records the resource ID, this installation's instance ID, a timestamp, the host name and the
 * user name. The instance ID is read from InstanceInfo.ini in the user application data folder, or
 * generated as a braced uppercase GUID and written back, so it lasts across runs on the same
 * profile. The query methods get the provider from the connection pool on each call, catch and log
 * their own exceptions, and return false, null or -1 instead of throwing. The multi argument only
 * picks the table.
 */
using System;
using System.Text;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Database;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.G2Storage.ResourceLock
{
    internal class LockDBImpl
    {
        protected static ILog Log = Logger.GetLog(typeof(G2ResourceLock));

        private const string CONNECTION_NAME = "LockDB";
        private const string SINGLE_TABLE = "LockInfo";
        private const string MULTI_TABLE = "LockInfoMulti";
        /// <summary>
        /// Loaded lazily by InstanceID, which fills _computerName and _userName in the same step,
        /// so all three stay null until InstanceID is first read.
        /// </summary>
        private string _instanceID;
        private string _computerName;
        private string _userName;

        /// <summary>
        /// Only checks that the provider can be obtained: a pool exception is swallowed and
        /// replaced by the same connection exception as a null provider.
        /// </summary>
        internal LockDBImpl(bool clean)
        {
            JalsaLia.Database.IDBProvider provider = null;
            try
            {
                provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            }
            catch 
            {

            }

            if (provider == null)
            {
                throw new Exception("LockDBへ接続できない");
            }

            // Reading InstanceID here forces the ID, host and user name to load before any INSERT
            // or DELETE uses them.
            string tmp = this.InstanceID;

            // With clean set, rows left by this instance are removed from both tables; the manager
            // passes false.
            if (clean)
            {
                this.DeleteRecordAll(false);
                this.DeleteRecordAll(true);
            }
        }

        /// <summary>
        /// ロック情報を削除する
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <returns>true:成功　false:失敗</returns>
        private bool DeleteRecordAll(bool multi)
        {
            // Removes every row held under this instance ID in the chosen table, whatever the
            // resource.
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

                // SQL文
                StringBuilder sql = new StringBuilder("DELETE FROM ");
                sql.Append(GetTableName(multi))
                    .Append(" WHERE InstanceID = '").Append(EscapeSql(_instanceID))
                    .Append("'");

                return provider.Execute(sql.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(new Exception("Lock情報をデータベースから削除に失敗", ex));
                return false;
            }
        }

        /// <summary>
        /// ロック情報を作成する
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <param name="id">処理名をあらわすユニークな文字列</param>
        /// <returns>true:成功　false:失敗</returns>
        public bool CreateEditLock(bool multi, string id)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

                // SQL文
                StringBuilder sql = new StringBuilder("INSERT INTO ");
                // Every text value is quoted and escaped; the timestamp comes from GetNowStr and
                // is inserted as text.
                sql.Append(GetTableName(multi))
                    .Append(" (ResourceID,InstanceID,RegDT,HostName,UserName) VALUES (")
                    .Append("'").Append(EscapeSql(id)).Append("'")
                    .Append(",'").Append(EscapeSql(_instanceID)).Append("'")
                    .Append(",'").Append(GetNowStr()).Append("'")
                    .Append(",'").Append(EscapeSql(_computerName)).Append("'")
                    .Append(",'").Append(EscapeSql(_userName)).Append("')");

                // The Execute result is returned as is; any exception becomes false, which
                // G2ResourceLock reads as the resource being held elsewhere.
                return provider.Execute(sql.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// ロック情報を削除する
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <param name="id">処理名をあらわすユニークな文字列</param>
        /// <returns>true:成功　false:失敗</returns>
        public bool DeleteLock(bool multi, string id)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

                // SQL文
                StringBuilder sql = new StringBuilder("DELETE FROM ");
                // Matching on both resource and instance ID leaves another instance's row for the
                // same resource untouched.
                sql.Append(GetTableName(multi))
                    .Append(" WHERE ResourceID = '").Append(EscapeSql(id))
                    .Append("' AND InstanceID = '").Append(EscapeSql(_instanceID))
                    .Append("'");

                return provider.Execute(sql.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// ロック情報を取得する
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <param name="id">処理名をあらわすユニークな文字列</param>
        /// <returns>Lock情報リスト</returns>
        public IKVBagList GetCurLock(bool multi, string id)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                QueryCondition condition = new QueryCondition();
                condition.TableName = GetTableName(multi);
                // Filters only on ResourceID, so rows from every instance come back;
                // G2ResourceLock reports the first of them as the holder.
                condition.AddExpression("ResourceID", QueryOperator.StringEqual, id, false);
                return provider.Get(condition);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return null;

            }
        }

        /// <summary>
        /// IDをキーにロック件数を返す
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <param name="id">処理名をあらわすユニークな文字列</param>
        /// <param name="count">ロック件数</param>
        /// <returns>true:成功　false:失敗</returns>
        public bool GetCurLockCount(bool multi, string id, out int count)
        {
            try
            {
                count = 0;

                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

                // SQL文
                StringBuilder sql = new StringBuilder("SELECT count(*) AS LockCount FROM ");
                // Counts rows from all instances for the resource, not only this one's.
                sql.Append(GetTableName(multi))
                    .Append(" WHERE ResourceID = '").Append(EscapeSql(id))
                    .Append("'");

                using (IDBRecordReader reader = provider.ExecuteQuery(sql.ToString()))
                {
                    // When no row is read, count stays 0 and the result is still true; a query or
                    // parse failure sets count to -1 and returns false.
                    if (!reader.IsEnd)
                    {
                        count = int.Parse(reader.GetValue("LockCount"));
                        IKVBag bag = reader.GetContent();
                        count = int.Parse(bag["LockCount"]);
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                count = -1;
                return false;
            }
        }

        /// <summary>
        /// ロック情報を取得する
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <returns>Lock情報リスト</returns>
        public IKVBagList GetCurLockList(bool multi)
        {
            try
            {
                IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                QueryCondition condition = new QueryCondition();
                condition.TableName = GetTableName(multi);
                // No filter expression is added, so the whole table is read.
                return provider.Get(condition);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// 自分を識別するＩＤを返す
        /// </summary>
        public string InstanceID
        {
            get
            {
                try
                {
                    // Both null and empty trigger loading, so an empty ID in the file leads to a
                    // new GUID.
                    if (string.IsNullOrEmpty(_instanceID))
                    {
                        _instanceID = this.LoadInstanceId();
                        if (string.IsNullOrEmpty(_instanceID))
                        {
                            // The "B" format wraps the 32 hex digits and hyphens in braces, and
                            // ToUpper turns the hex letters to capitals.
                            _instanceID = System.Guid.NewGuid().ToString("B").ToUpper();
                            this.SaveInstanceId(_instanceID);
                        }
                        // Host and user are expanded by SymbolMap each time the ID is loaded, not
                        // stored in the ini file.
                        _computerName = SymbolMap.Instance.GetEvalString(@"$(ComputerName)");
                        _userName = SymbolMap.Instance.GetEvalString(@"$(UserName)");
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and whatever _instanceID holds is returned, possibly
                    // empty, with host and user possibly left unset.
                    Log.Write(ex);
                }

                return _instanceID;
            }
        }

        /// <summary>
        /// "LockInfo" or "LockInfoMulti"を返す
        /// </summary>
        /// <param name="multi">単純排他か複数排他か(true:複数排他)</param>
        /// <returns>テーブル名</returns>
        private string GetTableName(bool multi)
        {
            if (!multi)
                return SINGLE_TABLE;
            else
                return MULTI_TABLE;
        }

        /// <summary>
        /// SQL文字列リテラル用に単一引用符をエスケープします。
        /// </summary>
        /// <param name="value">エスケープする値です。</param>
        /// <returns>エスケープ後の値です。</returns>
        private static string EscapeSql(string value)
        {
            // Null passes through; StringBuilder.Append of a null string adds nothing, so the
            // literal becomes ''.
            if (value == null)
                return null;
            // Doubling each quote keeps a value like a'b inside the literal as 'a''b'.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// システム現在時刻を文字列で取得する処理
        /// </summary>
        /// <returns>システム現在時刻</returns>
        private string GetNowStr()
        {
            string result;
            try
            {
                // Zero-padded fields on a 24-hour clock; in .NET the "/" in a custom format
                // becomes the current culture's date separator.
                result = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch
            {
                // On failure an empty string is inserted as ''.
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// 情報ファイルからインスタンスIDを読み出します。
        /// </summary>
        /// <returns>読み出したインスタンスIDです。</returns>
        private string LoadInstanceId()
        {
            // Case-insensitive keys, so "id" or "Id" in the file matches the ID lookup.
            Dictionary<string, string> data = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            ProfileUtil.LoadProfile(this.GetInstanceInfoFileName(),
                                             "Instance",
                                             data);
            // An absent ID key gives an empty string, which makes InstanceID generate and save a
            // new one.
            if (data.ContainsKey("ID"))
                return data["ID"];
            else
                return string.Empty;
        }

        /// <summary>
        /// 情報ファイルにインスタンスIDを書き込みます。
        /// </summary>
        /// <param name="instanceId">書き込むインスタンスIDです。</param>
        private void SaveInstanceId(string instanceId)
        {
            ProfileUtil.WriteProfile(this.GetInstanceInfoFileName(),
                                               "Instance",
                                               "ID",
                                               instanceId);
        }

        /// <summary>
        /// 情報ファイルのファイル名を取得します。
        /// </summary>
        /// <returns>情報ファイルのフルパスです。</returns>
        private string GetInstanceInfoFileName()
        {
            // The file name is appended directly to the expanded UsrAppData value, so that value
            // must end with a path separator.
            return SymbolMap.Instance.GetEvalString(@"$(UsrAppData)InstanceInfo.ini");
        }
    }
}
