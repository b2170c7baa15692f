/*
 * Wraps one G2Database opened from the MDB file named in a Jet connection context, and serves
 * reads, upserts, raw SQL, recordsets and transactions through it. Each data, transaction and
 * IsDAO member connects lazily: if no database is held it calls connectDatabase, and returns null
 * or false when that still leaves none. Set builds a key-only condition from the primary keys the
 * schema repository reports, then updates the matching record or creates one. Query text from
 * ExecuteQuery goes through modifyJetStyle, which turns % into * after WHERE. Dispose releases the
 * held database once.
 */
using System;
using JalsaLia.Database;
using JalsaLia.Database.Provider;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2Storage.Provider.G2;

namespace Legal.G2Bridge.G2Storage.Provider
{
    /// <summary>
    /// Holds at most one G2Database at a time in _database; its presence alone counts as being
    /// connected.
    /// </summary>
    public class JetDBProvider : IDBProvider, IG2Database
    {
        // log
        private static ILog Log = Logger.GetLog(typeof(JetDBProvider));

        #region fields
        // データベースオブジェクト
        private G2Database _database;
        /// <summary>
        /// Not checked for null by either constructor. When null, connectDatabase skips the schema
        /// load, and Set's call to GetPrimaryKeys throws inside its try, so Set logs and returns
        /// false.
        /// </summary>
        private ISchemaRepository _schemaRepository;
        
        // 管理情報
        private bool disposed = false;
        private string _mdbFileName = string.Empty;

        // 管理情報（接続文字列用のフィールド）
        private JetConnectCtx _ctx = new JetConnectCtx();
        #endregion

        #region constructor/destructor
        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="ctx">接続文字列コンテキスト。</param>
        /// <param name="repository">スキーマリポジトリ。</param>
        public JetDBProvider(JetConnectCtx ctx, ISchemaRepository repository)
        {
            // Only the context is checked; a null repository is accepted.
            if (ctx == null) throw new ArgumentNullException("JetDBProvider/costructor");

            // Values are taken into the context instance created by the field initialiser, so _ctx
            // is never null.
            this._ctx.CopyFrom(ctx);
            this._schemaRepository = repository;
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="kvb">kvbag。</param>
        /// <param name="repository">スキーマリポジトリ。</param>
        public JetDBProvider(IKVBag kvb, ISchemaRepository repository)
        {
            if (kvb == null) throw new ArgumentNullException("JetDBProvider/constructor");

            this._ctx.CopyFrom(kvb);
            this._schemaRepository = repository;
        }

        /// <summary>
        /// デストラクター。
        /// </summary>
        ~JetDBProvider()
        {
            // Finalizer path passes false, but Dispose(bool) disposes _database whatever the flag
            // is.
            Dispose(false);
        }
        #endregion

        #region JetDatabase not for public methods
        /// <summary>
        /// データベースに接続中かどうか。
        /// </summary>
        /// <returns>接続中の場合、true。</returns>
        private bool isConnected()
        {
            // No query reaches the database here; a held object is assumed to still be usable.
            if (this._database == null) 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// データベースへ接続する。
        /// </summary>
        private void connectDatabase()
        {
            try
            {
                string connstr = _ctx.ToConnectString();
                G2Database database = new G2Database();
                // The connection is built from the MDB file name. On a false result the new object
                // is disposed and nothing is kept.
                if (database.InitObjDAO(_ctx.MdbFileName))
                {
                    _database = database;

                    // スキーマリポジトリの登録が可能な場合
                    if (_schemaRepository != null)
                    {
                        // Runs on every successful connect; the return value is not used.
                        _schemaRepository.GetSchemas(this._ctx.ConnectionName);
                    }
                }
                else
                {
                    database.Dispose();
                    _database = null;
                }
            }
            catch // 接続失敗の場合
            {
                // Catches failures after _database was assigned, such as a throwing GetSchemas, so
                // a failed schema load also leaves the provider unconnected.
                if (_database != null)
                {
                    _database.Dispose();
                }

                _database = null;
            }
        }

        /// <summary>
        /// データベースから切断する。
        /// </summary>
        private void disconnectDatabase()
        {
            if (_database != null)
            {
                // Errors while disposing are ignored so that the field is always cleared
                // afterwards.
                try
                {
                    _database.Dispose();
                }
                catch
                {
                }
            }
            _database = null;
        }
        #endregion

        #region IDatabase methods
        /// <summary>
        /// データをセットする。
        /// </summary>
        /// <param name="tableName">テーブル。</param>
        /// <param name="kvb">KVB。</param>
        public bool Set(string tableName, IKVBag kvb)
        {
            // Same lazy-connect pattern as the other members: try once, and report failure as
            // false if still unconnected.
            if (!isConnected())
            {
                connectDatabase();
                if (!isConnected())
                {
                    return false;
                }
            }

            try
            {
                // スキーマから主キーを特定
                var pkeys = this._schemaRepository.GetPrimaryKeys(tableName);
                // A table without primary keys cannot be upserted; the exception is caught below,
                // logged, and turned into false.
                if (pkeys == null || pkeys.Count == 0)
                {
                    throw new InvalidOperationException("主キーがない");
                }

                // SQL生成
                QueryCondition cond = new QueryCondition();
                cond.TableName = tableName;
                foreach (var item in pkeys)
                {
                    // Each key's value must be in the bag, since it forms the lookup condition.
                    string val = kvb[item.Key];
                    QueryOperator ope = QueryOperator.NumEqual;

                    // Int and Long keys are compared as numbers, and every other key type as quoted
                    // text.
                    switch (item.Value.FieldType)
                    {
                        case SchemaFieldType.INT:
                        case SchemaFieldType.LONG:
                            {
                                ope = QueryOperator.NumEqual;
                                break;
                            }
                        default:
                            {
                                ope = QueryOperator.StringEqual;
                                break;
                            }
                    }

                    cond.AddExpression (item.Key, ope, val,false);
                }

                // WHERE句
                string sqlcond = modifyJetStyle(cond.ToSqlCondition());

                // Opened editable because rows may be changed. Example: bag {ID=5, Name=A} with
                // INT key ID gives a numeric ID condition; a found row gets only Name set, while
                // an empty result adds a record with both.
                using (var recset = _database.OpenRecordset(sqlcond, true))
                {
                    bool newrec = false;

                    // レコードがない場合、新規にレコードを作成
                    if (recset.IsEnd)
                    {
                        // With no match a new record is created, and every bag field, keys
                        // included, is then written to it.
                        recset.CreateNewElement();
                        newrec = true;
                    }

                    // 更新
                    ISchemaRepositoryUtil repoUtil = this._schemaRepository as ISchemaRepositoryUtil;
                    foreach (var item in kvb)
                    {
                        // 新規または、主キーでないフィールドを更新
                        if (newrec || !pkeys.ContainsKey (item.Key))
                        {
                            if (repoUtil != null)
                            {
                                if (repoUtil.IsFieldExist (tableName, item.Key))
                                {
                                    recset.SetValue(item.Key, item.Value);
                                }
                            }
                            else
                            {
                                recset.SetValue(item.Key, item.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// データを取得する。複数行存在する場合でも、１行目のみを返す。
        /// </summary>
        /// <param name="cond">検索条件。</param>
        /// <returns>１行目のKVB。</returns>
        public IKVBag GetSingleRecord(QueryCondition cond)
        {
            if (!isConnected())
            {
                connectDatabase();
                if (!isConnected())
                {
                    return null;
                }
            }

            IKVBag kvb = null;
            try
            {
                // A null reader from a failed query makes reader.IsEnd throw here; that is caught
                // below, so the method returns null.
                using (var reader = this.ExecuteQuery(cond))
                {
                    if (!reader.IsEnd)
                    {
                        kvb = reader.GetContent();
                    }
                }
            }
            catch
            {
            }

            return kvb;
        }

        /// <summary>
        /// データを取得する。
        /// </summary>
        /// <param name="cond">検索条件。</param>
        /// <returns>全行のKVBリスト。</returns>
        public IKVBagList Get(QueryCondition cond)
        {
            if (!isConnected())
            {
                connectDatabase();
                if (!isConnected())
                {
                    return null;
                }
            }

            // When a connection exists, the result is null only if the query or reading fails.
            // Rows already read are then discarded, so a failure never looks like a valid result.
            KVBagList bags = new KVBagList();

            try
            {
                using (var reader = this.ExecuteQuery(cond))
                {
                    while (!reader.IsEnd)
                    {
                        IKVBag kvb = reader.GetContent();
                        bags.Add(kvb);

                        // Advances the reader; the loop ends when IsEnd reports the last row has
                        // been read.
                        reader.NextRecord();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return null;
            }

            return bags;
        }

        /// <summary>
        /// 指定したSQL文を実行する。
        /// </summary>
        /// <param name="sqlString">SQL文。</param>
        /// <returns>成功の場合、true。</returns>
        public bool Execute(string sqlString)
        {
            if (!isConnected())
            {
                connectDatabase();
                if (!isConnected())
                {
                    return false;
                }
            }

            // The SQL is passed on unchanged, without the % to * rewrite that ExecuteQuery
            // applies.
            return _database.Execute(sqlString);
        }

        /// <summary>
        /// 指定したクエリ文を実行する。
        /// </summary>
        /// <param name="sqlString">クエリ文。</param>
        /// <returns>リーダー。失敗の場合、null。</returns>
        public IDBRecordReader ExecuteQuery(string sqlString)
        {
            if (!isConnected())
            {
                connectDatabase();
                if (!isConnected())
                {
                    return null;
                }
            }

            try
            {
                // Opened read-only. The caller owns the returned reader and must dispose it;
                // failures are logged and give null.
                var recset = this._database.OpenRecordset(modifyJetStyle (sqlString), false);
                if (recset != null)
                {
                    return new JetRecordReader(recset);
                }
            }
            catch (Exception exp)
            {
                Log.Write(exp);
            }

            return null;
        }

        /// <summary>
        /// クエリを実行する。
        /// </summary>
        /// <param name="cond">検索条件。</param>
        /// <returns>レコードリーダー。</returns>
        public IDBRecordReader ExecuteQuery(QueryCondition cond)
        {
            if (cond == null)
            {
                throw new ArgumentNullException("QueryCondition cond");
            }

            // SQLに変換し、問い合わせ
            string sqlString = modifyJetStyle(cond.ToSqlCondition());
            return ExecuteQuery(sqlString);
        }

        /// <summary>
        /// Rewrites LIKE wildcards for Jet after the WHERE keyword. Example: "SELECT * FROM T WHERE
        /// Name LIKE 'ab%'" becomes "SELECT * FROM T WHERE Name LIKE 'ab*'". Text before WHERE
        /// keeps its % signs.
        /// </summary>
        private string modifyJetStyle (string sqlString)
        {
            string KEYWORD = "WHERE";

            // Null or empty input gives an empty string rather than null.
            if (string.IsNullOrEmpty (sqlString))
            {
                return string.Empty;
            }

            // The keyword is searched case-insensitively, so "where" also matches; without it the
            // text is returned unchanged.
            if (!sqlString.ToUpper().Contains(KEYWORD))
            {
                return sqlString;
            }

            // Only the first occurrence of the letters counts, even inside a longer word. The
            // keyword is written back in upper case.
            int idx = sqlString.ToUpper().IndexOf (KEYWORD);
            string temp1 = sqlString.Substring (0, idx);
            int idx2 = idx + KEYWORD.Length;

            string temp2 = sqlString.Substring (idx2, sqlString.Length - idx2);

            // %をすべて*に変換
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append (temp1);
            sb.Append (KEYWORD);

            foreach (char ch in temp2)
            {
                if (ch.Equals ('%'))
                {
                    sb.Append ('*');
                }
                else
                {
                    sb.Append (ch);
                }
            }

            return sb.ToString();
        }
        #endregion

        #region IDisposable メンバ
        /// <summary>
        /// インスタンスを解放する。
        /// </summary>
        /// <param name="disposing">マネージオブジェクトを解放する場合、true。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing after the first.
            if (!this.disposed) 
            {
                if (this._database != null)
                {
                    this._database.Dispose();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// インスタンスを解放する。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Prevents the finalizer from running Dispose(false) again after explicit disposal.
            GC.SuppressFinalize(this);
        }

        #endregion


        /// <summary>
        /// レコードセットを開く。
        /// </summary>
        /// <param name="sqlString">SQL文。</param>
        /// <param name="editable">編集可能な場合、true。</param>
        /// <returns>レコードセット。</returns>
        public IG2Recordset OpenRecordset(string sqlString, bool editable)
        {
            if (!this.isConnected())
            {
                this.connectDatabase();
            }

            if (!this.isConnected())
            {
                return null;
            }

            // The SQL is passed on unchanged, with no % to * rewrite. Returns null when no
            // connection can be made.
            return this._database.OpenRecordset (sqlString,editable);
        }

        /// <summary>
        /// トランザクションを開始する。
        /// </summary>
        /// <returns>成功の場合、true。</returns>
        public bool StartTransaction() 
        {
            if (!this.isConnected())
            {
                this.connectDatabase();
            }

            if (!this.isConnected())
            {
                return false;
            }

            // If no database is held, calling this opens a connection first, so the transaction
            // begins on that new connection.
            return this._database.StartTransaction();
        }

        /// <summary>
        /// コミットする。
        /// </summary>
        /// <returns>成功の場合、true。</returns>
        public bool CommitTransaction()
        {
            if (!this.isConnected())
            {
                this.connectDatabase();
            }

            if (!this.isConnected())
            {
                return false;
            }

            return this._database.CommitTransaction();
        }

        /// <summary>
        /// ロールバックする。
        /// </summary>
        /// <returns>成功の場合、true。</returns>
        public bool RollbackTransaction()
        {
            if (!this.isConnected())
            {
                this.connectDatabase();
            }

            if (!this.isConnected())
            {
                return false;
            }

            return this._database.RollbackTransaction();
        }

        /// <summary>
        /// 内部がDAOベースかを示す。
        /// </summary>
        public bool IsDAO
        {
            get
            {
                // Reading this property can open a connection. False is returned both when
                // connecting fails and when the database is not DAO-based.
                if (!this.isConnected())
                {
                    this.connectDatabase();
                }

                if (!this.isConnected())
                {
                    return false;
                }

                return this._database.IsDAO;
            }
        }
    }
}
