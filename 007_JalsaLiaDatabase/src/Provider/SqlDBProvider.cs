/*
 * Provides SQL Server access over a single lazily opened SqlConnection, which is reopened whenever
 * it is null, closed or broken. Each public read or write first calls isConnected and
 * connectDatabase, then returns null or false instead of throwing when the connection cannot be
 * made or the command fails. Query results are fully buffered into a DataTable, and ExecuteQuery
 * wraps that table in a SqlRecordReader, which Get and GetSingleRecord read from. Set performs an
 * insert-or-update keyed by the primary keys that the schema repository reports, converting bag
 * strings to column types through fillColumn.
 */
using System;
using System.Collections.Generic;
using JalsaLia.Util;
using System.Data.SqlClient;
using System.Data;
using JalsaLia.Util.Logging;
namespace JalsaLia.Database.Provider
{
	/// <summary>
	/// Sql Serverに接続し、ＳＱＬ文の発行を司るクラス
	/// </summary>
	public class SqlDBProvider : IDBProvider, IDisposable
	{
        private static ILog Log = Logger.GetLog(typeof(SqlDBProvider));

		private System.Data.SqlClient.SqlConnection _con = null;
		private SQLConnectCtx _ctx = new SQLConnectCtx();
        private ISchemaRepository _schemaRepository = null;
        /// <summary>
        /// A null ctx throws before anything is stored; its settings are read into the provider's
        /// own SQLConnectCtx.
        /// </summary>
        public SqlDBProvider(IConnectCtx ctx, ISchemaRepository repository) {
            if(ctx == null){
                throw new ArgumentNullException("SqlDBProvider/constructor");
            }
            _ctx.CopyFrom(ctx);
            _schemaRepository = repository;
        }
        public SqlDBProvider(IKVBag kvb, ISchemaRepository repository) {
            if (kvb == null) {
                throw new ArgumentNullException("SqlDBProvider/constructor");
            }
            _ctx.CopyFrom(kvb);
            _schemaRepository = repository;
        }
        /// <summary>
        /// The finalizer passes false, so the connection is left alone and only the disposed flag
        /// is set.
        /// </summary>
        ~SqlDBProvider() {
            Dispose(false);
        }
        /// <summary>
        /// Null until the first successful connect, and again after disposal or a failed connect.
        /// </summary>
        public SqlConnection Connection {
            get {
                return _con;
            }
        }
         /// <summary>
         /// Returns the internal context instance, and connectDatabase calls ToConnectString on
         /// each reconnect, so edits made through this property affect the next connection opened.
         /// </summary>
         public SQLConnectCtx ConnectionContext {
            get {
                return _ctx;
            }
        }
        public ISchemaRepository Repository {
            get {
                return _schemaRepository;
            }
        }
        /// <summary>
        /// Same buffering as ExecuteQuery(string), but returns the raw DataTable; a null cond
        /// throws before any connection attempt.
        /// </summary>
        public DataTable GetDataTable(QueryCondition cond) {
            if (cond == null) {
                throw new ArgumentNullException("QueryCondition cond");
            }
            if (!isConnected()) connectDatabase();
            if (!isConnected()) return null;
            // The string built by cond is used as the entire command text, not appended to another
            // statement.
            String whereString = cond.ToSqlCondition();
            SqlCommand cmd = createCommand(whereString);
            DataTable table = new DataTable();
            try {
                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // Load drains the reader inside the using block, so the reader is closed
                    // before return and the connection can take the next command.
                    table.Load(reader);
                }
            }
            catch{
                return  null;
            }
            return table;
        }
		#region Database Access Methods
		/// <summary>
		/// データベースに接続しているかどうか
		/// </summary>
		/// <returns></returns>
		private bool isConnected() {
            if (_con == null) {
                return false;
            }
            // Only Closed and Broken count as disconnected; Open, Connecting, Executing and
            // Fetching all return true.
            switch (_con.State) {
                case ConnectionState.Broken:
                case ConnectionState.Closed:
                    return false;
            }
            return true;
		}
		/// <summary>
		/// データベースに接続する
		/// </summary>
		private void connectDatabase() {
            try {
                string connectString = _ctx.ToConnectString();
                // A new SqlConnection is built from the current context on every reconnect.
                _con = new SqlConnection(connectString);
                _con.Open();
                if (_schemaRepository != null) {
                    // The schema lookup runs right after Open, so a failure here also lands in the
                    // catch and leaves the provider disconnected.
                    _schemaRepository.GetSchemas(_ctx.ConnectionName);
                }
            }
            catch {
                // Clearing _con makes the caller's second isConnected check return false, which
                // turns a failed connect into a null or false result.
                _con = null;
            }
		}

		/// <summary>
		/// データベースから切断 する
		/// </summary>
		private void disconnectDatabase() {
			if (_con != null) {
				try {
					_con.Close();
				}
				catch {}
			}
			// _con is cleared even if Close threw, so the next call reconnects from scratch.
			_con = null;
        }

		/// <summary>
		/// SQL命令文を指定してSQLのクエリコマンドを作成する
		/// </summary>
		/// <param name="sqlString">Legal.Util.QueryItemやQueryConditionで生成したSQL命令文</param>
		/// <returns>SqlCommandオブジェクト</returns>
		private System.Data.SqlClient.SqlCommand createCommand(string sqlString) {
			SqlCommand cmd = null;
			 
				// The command is bound to whatever _con is at this moment; Set passes an empty
				// string here and assigns CommandText later.
				cmd = new SqlCommand(sqlString, _con);

			return cmd;
		}


        /// <summary>
        /// 主キーで検索して挿入あるいは更新を行う
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="kvb">KVBagオブジェクトに含まれているフィールドを元に検索されて挿入また更新を行う</param>
        /// <returns>適正に書き込まれたらtrue、それ以外ならfalse</returns>
        public bool Set(string tableName,IKVBag kvb) {
            if (!isConnected()) connectDatabase();
            if (!isConnected()) return false;
            try {
                // A table with no primary key throws here, and the outer catch turns that into a
                // false result.
                Dictionary<string, SchemaField> primaryKeys = _schemaRepository.GetPrimaryKeys(tableName);
                if (primaryKeys == null || primaryKeys.Count == 0) {
                    throw new InvalidOperationException("主キーがない");
                }
                SqlCommand cmd = createCommand(string.Empty);
                string keyString = string.Empty;
                string whereString = string.Empty;
                int paramIndex = 0;
                foreach (KeyValuePair<string, SchemaField> kv in primaryKeys) {
                    string value = kvb[kv.Key];
                    string paramName = "@p" + paramIndex;
                    // For keys Id and Code this builds " WHERE [Id] = @p0 AND [Code] = @p1", with
                    // values taken from kvb; a missing value is sent as DBNull.
                    whereString += (paramIndex == 0 ? " WHERE " : " AND ")
                        + StringUtility.EnQuote(kv.Key, "[", "]") + " = " + paramName;
                    cmd.Parameters.AddWithValue(paramName, (object)value ?? DBNull.Value);
                    paramIndex++;
                    // keyString collects bracketed lowercase key names such as "[id][code]"; the
                    // brackets keep a key like id from matching inside "[userid]" in the check
                    // below.
                    keyString += StringUtility.EnQuote(kv.Key.ToLower(), "[", "]");
                }
                // SELECT * keeps the key columns in the result, which SqlCommandBuilder needs to
                // generate the update command.
                cmd.CommandText = "SELECT * FROM " + tableName + whereString;
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd)) {
                    SchemaTable table = _schemaRepository.GetSchemaTable(tableName);
                    using (DataSet ds = new DataSet()) {
                        adapter.Fill(ds, tableName);
                        DataTable dtTable = ds.Tables[tableName];
                        if (dtTable.Rows.Count == 0) {
                            // 新規のレコード
                            DataRow newRow = dtTable.NewRow();
                            foreach (SchemaField field in table.Fields) {
                                // For a new row every schema field is filled, key fields included.
                                fillColumn(newRow, field.Name,kvb[field.Name]);
                            }
                            dtTable.Rows.Add(newRow);
                        }
                        else {

                            // 主キー以外を更新
                            foreach (DataRow row in dtTable.Rows) {
                                foreach (SchemaField field in table.Fields) {
                                    // 主キー以外のフィールドに代入する
                                    string key = StringUtility.Cannonicate(field.Name);
                                    // Key columns are skipped so the update never changes the
                                    // row's identity.
                                    if (keyString.Contains(StringUtility.EnQuote(key, "[", "]"))) continue;
                                    fillColumn(row,key, kvb[key]);
                                }
                            }
                        }
                        // The builder attaches itself to the adapter and derives the INSERT and
                        // UPDATE commands from the select, so it must exist before Update runs.
                        new SqlCommandBuilder(adapter);
                        adapter.Update(ds, tableName);
                    }
                }
            }
            catch {
                return  false;
            }
            return true;
        }
        private void fillColumn(DataRow row ,string fieldName,string fieldValue){
            DataTable table  = row.Table;
            // Bag fields with no matching column are silently ignored.
            if (table.Columns.Contains(fieldName) == false) return;
            DataColumn col = table.Columns[fieldName];
            // DataColumnから型を判定し、代入する
            // 文字型の場合は桁数のチェック

            string colType = col.DataType.ToString();
            switch (colType.ToUpper()) {
                // Byte, Int16 and Int32 columns all take the ToInt result.
                case "SYSTEM.BYTE":
                    row[col] = fieldValue.ToInt();
                    break;
                case "SYSTEM.INT16":
                    row[col] = fieldValue.ToInt();
                    break;
                case "SYSTEM.INT32":
                    row[col] = fieldValue.ToInt();
                    break;
                case "SYSTEM.INT64":
                    row[col] = fieldValue.ToLong();
                    break;
                case "SYSTEM.DECIMAL":
                    row[col] = fieldValue.ToDecimal();
                    break;
                case "SYSTEM.STRING":
                    if (col.MaxLength != -1) {
                        // With MaxLength 10, a 12-character value is cut to its first 10
                        // characters; -1 means no limit.
                        if (fieldValue.Length >= col.MaxLength) {
                            fieldValue = fieldValue.Substring(0, col.MaxLength);
                        }
                    }
                    row[col] = fieldValue;
                    break;
                case "SYSTEM.DATETIME":
                    DateTime dt;
                    // An unparsable date leaves the column unchanged, which for a new row is its
                    // default.
                    if (DateTime.TryParse(fieldValue, out dt)) {
                        row[col] = dt;
                    }
                    break;
                // Other column types, such as bool or Guid, are not assigned and keep their
                // current value.
                default:
                    break;
            }
            
        }
		/// <summary>
		/// QueryConditionで指定した条件にしたがって
		/// レコードを取得する（取得できなかった場合はnull）
		/// </summary>
		/// <param name="cond">検索条件</param>
		/// <returns>適正に読み込まれたレコード（１件）</returns>
        public IKVBag GetSingleRecord(QueryCondition cond) {
            if (!isConnected()) connectDatabase();
            if (!isConnected()) return null;
            IKVBag kvb = null;
            try {
                // If ExecuteQuery returns null, reading IsEnd fails inside the try and the result
                // stays null.
                using (IDBRecordReader reader = this.ExecuteQuery(cond)) {
                    if (!reader.IsEnd) {
                        // Only the first record is taken; any further rows are ignored.
                        kvb = reader.GetContent();
                    }
                }
            }
            catch {
            }
            return kvb;
		}

		/// <summary>
		/// QueryConditionで指定した条件にしたがって
		/// レコードを取得する
		/// </summary>
		/// <param name="cond">検索条件</param>
		/// <returns>適正に読み込まれたレコードのリスト</returns>
        public IKVBagList Get(QueryCondition cond){
            if (!isConnected()) connectDatabase();
            if (!isConnected()) return null;
            IKVBagList list = new KVBagList();
            try {
                using (IDBRecordReader reader = this.ExecuteQuery(cond)) {
                    // An empty result gives an empty list, not null.
                    while (!reader.IsEnd) {
                        IKVBag kvb = reader.GetContent();
                        list.Add(kvb);
                        reader.NextRecord();
                    }
                }
            }
            catch {
                // An error partway through discards the records already read instead of returning
                // a partial list.
                return null;
            }

            return list;
        }
		/// <summary>
		/// SQL命令文を実行する
		/// </summary>
		/// <param name="sqlString">Legal.Util.QueryItemやQueryConditionで生成したSQL命令文</param>
		/// <returns>適正に書き込まれたらtrue、それ以外ならfalse</returns>
		public bool Execute(string sqlString){
			if (!isConnected()) connectDatabase();
			if (!isConnected()) return false;
			SqlCommand cmd = createCommand(sqlString);
			try{
				// The affected-row count is ignored, so a statement that changes no rows still
				// returns true.
				cmd.ExecuteNonQuery();
			}
            catch (System.Exception ){
				return false;
			}
			return true;
        }
        /// <summary>
		/// SQL命令文を実行してレコードリーダーを返す
		/// </summary>
		/// <param name="sqlString">Legal.Util.QueryItemやQueryConditionで生成したSQL命令文</param>
		/// <returns>適正に読み込まれたらレコードリーダーのインスタンス、それ以外ならnull</returns>
        public IDBRecordReader ExecuteQuery(string sqlString) {
            if (!isConnected()) connectDatabase();
            if (!isConnected()) return null;
            SqlCommand cmd = createCommand(sqlString);
            DataTable table = new DataTable();
            try {
                using (SqlDataReader reader = cmd.ExecuteReader()) {
                    // The whole result set is copied into memory here, so the returned reader does
                    // not hold the connection open.
                    table.Load(reader);
                }
            }
            catch {
                return  null;
            }
            SqlRecordReader recordReader = new SqlRecordReader(table);
            return recordReader;
        }
        /// <summary>
        /// QueryConditionで指定した条件にしたがって
        /// レコードを取得する
        /// </summary>
        /// <param name="cond">検索条件</param>
        /// <returns>適正に読み込まれたらレコードリーダーのインスタンス、それ以外ならnull</returns>
        /// <exception cref="System.ArgumentNullException">null が渡された場合</exception>
        public IDBRecordReader ExecuteQuery(QueryCondition cond) {
            if(cond == null) {
                throw new ArgumentNullException("QueryCondition cond");
            }
			String whereString = cond.ToSqlCondition();
            // The null check happens before this call, but connecting is left to the string
            // overload.
            return ExecuteQuery(whereString);
        }
		#endregion
        #region Dispose
        private bool disposed = false;

        protected virtual void Dispose(bool disposing) {
            // The flag makes repeated Dispose calls no-ops.
            if (!this.disposed) {
                if (disposing) {
                    if (_con != null) {
                        // Disposing the connection closes it if it is open, and clearing the field
                        // stops later calls from reusing it.
                        _con.Dispose();
                        _con = null;
                    }
                }
                // Note there are no unmanaged resources to release.
                this.disposed = true;
            }
        }
        #region IDisposable Members

        public void Dispose() {
            Dispose(true); 
            // Dispose(true) has already released the connection, so the finalizer does not need to
            // run.
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
    }
}
