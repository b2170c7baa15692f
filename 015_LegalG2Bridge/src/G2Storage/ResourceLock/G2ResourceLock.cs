/*
 * Reference-counted exclusive or shared locks on named resources, kept as rows in a lock database.
 * G2ResourceLockMgr is a lazily created singleton that owns one LockDBImpl and hands out
 * G2ResourceLock objects. Each lock object is bound to a resource id, a description and a flag
 * that picks the single or multi lock table. LockResource inserts a row only on the first
 * acquisition and afterwards just raises a counter, and UnlockResource deletes the row only when
 * the counter falls from one. Failures come back as false, with an exception kept for GetLastError
 * instead of thrown.
 */
using System;
using JalsaLia.Util;
using JalsaLia.Util.Logging;

namespace Legal.G2Bridge.G2Storage.ResourceLock
{
    /// <summary>
    /// G2用のロック制御クラス
    /// </summary>
    public class G2ResourceLock : IG2ResourceLock, IDisposable
    {
        private static ILog Log = Logger.GetLog(typeof(G2ResourceLock));

        /// <summary>
        /// Shared with every other lock object the manager creates, so all of them use the same
        /// instance ID.
        /// </summary>
        private LockDBImpl _lockDB;
        /// <summary>
        /// Selects the LockInfoMulti table and decides whether a failed lock reports the current
        /// holder (single) or a generic error (multi).
        /// </summary>
        private bool _multi;
        private string _id;
        private string _description;
        /// <summary>
        /// Nesting depth held by this object; 0 means this object has no row in the database.
        /// </summary>
        private int _lockCount = 0;
        /// <summary>
        /// Overwritten by each failure and not cleared by a later success.
        /// </summary>
        private Exception _lastError = null;

        internal G2ResourceLock(LockDBImpl lockDB, bool multi, string id, string description)
        {
            _lockDB = lockDB;
            _multi = multi;
            _id = id;
            _description = description;
        }

        /// <summary>
        /// Releases a row still held when the object was neither fully unlocked nor disposed.
        /// </summary>
        ~G2ResourceLock()
        {
            this.ClearLock();
            _lockDB = null;
        }

        #region IG2ResourceLock メンバ
        public bool IsLockResource
        {
            get
            {
                if (_lockCount <= 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Re-entrant: an object already holding the lock only raises the count, for example from 1
        /// to 2, without touching the database.
        /// </summary>
        public bool LockResource()
        {
            if (this.IsLockResource)
            {
                this._lockCount++;
                return true;
            }

            // A false result from the insert is taken to mean the resource is already held, so in
            // single mode ReportLockInfo reads the holder's row to build the message.
            if (_lockDB.CreateEditLock(_multi, _id))
            {
                _lockCount = 1;
                return true;
            }
            if (_multi)
            {
                _lastError = new Exception("ロックできません");
            }
            else
            {
                // ロック情報をだす
                ReportLockInfo();
            }
            return false;
        }

        /// <summary>
        /// With retry = 3 the insert is tried up to four times with three 100 ms sleeps between
        /// attempts; a retry of 0 or less gives a single attempt.
        /// </summary>
        public bool LockResource(int retry)
        {
            if (this.IsLockResource)
            {
                this._lockCount++;
                return true;
            }

            while (true)
            {
                if (_lockDB.CreateEditLock(_multi, _id))
                {
                    _lockCount = 1;
                    return true;
                }
                // The check uses the value before the decrement, which is why retry = 3 allows
                // three retries after the first attempt.
                if (retry-- <= 0)
                {
                    if (_multi)
                    {
                        _lastError = new Exception("ロックできません");
                    }
                    else
                    {
                        // ロック情報をだす
                        ReportLockInfo();
                    }
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }

            return false;
        }

        /// <summary>
        /// Only the release at count 1 deletes the row; deeper nesting just decrements, for example
        /// from 3 to 2. If the delete fails, the count stays at 1 and false is returned, so the
        /// caller can call again.
        /// </summary>
        public bool UnlockResource()
        {
            if (_lockCount == 1)
            {
                if (this.ClearLock())
                {
                    _lockCount = 0;
                    return true;
                }
            }
            else
            {
                _lockCount--;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the row whatever the nesting depth, leaving the count at 0.
        /// </summary>
        public void Dispose()
        {
            this.ClearLock();
        }

        /// <summary>
        /// Every path ends in the catch: both a missing holder row and a found holder become
        /// exceptions, so the message is logged and stored as _lastError without reaching the
        /// caller.
        /// </summary>
        private void ReportLockInfo()
        {
            IKVBagList list = null;
            try
            {
                list = _lockDB.GetCurLock(_multi, _id);
                if ((list == null) || (list.Count == 0))
                    throw new Exception("ロック情報が取得できません");

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The holder is taken from the first row returned for the resource id.
                sb.AppendFormat("{0}は{1}(User={2})によって現在使用中です"
                    , _description, list[0]["HostName"], list[0]["UserName"]);
                throw new Exception(sb.ToString());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                _lastError = ex;
            }
        }

        /// <summary>
        /// Returns true when nothing is held. A delete that reports false is turned into an
        /// exception so it is logged and stored like the other failures.
        /// </summary>
        private bool ClearLock()
        {
            try
            {
                if (this.IsLockResource)
                {
                    if (_lockDB.DeleteLock(_multi, _id))
                        this._lockCount = 0;
                    else
                        throw new Exception("ロックが解除できませんでした(" + _description + ")");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                _lastError = ex;
                return false;
            }

            return true;
        }

        #endregion

        #region IG2ResourceLock メンバ

        public Exception GetLastError()
        {
            return _lastError;
        }

        #endregion
    }

    /// <summary>
    /// G2 Lock制御管理クラス
    /// object级别的排他锁
    /// </summary>
    public class G2ResourceLockMgr
    {
        protected static ILog Log = Logger.GetLog(typeof(G2ResourceLockMgr));

        /// <summary>
        /// Guards the one-time creation of _instance.
        /// </summary>
        static object _lock = new object();
        static G2ResourceLockMgr _instance = null;
        LockDBImpl _lockDB = null;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        private G2ResourceLockMgr()
        {
            // false keeps rows already registered under this instance ID. The constructor throws
            // if the LockDB provider cannot be obtained, and that exception leaves Instance
            // uncaught.
            _lockDB = new LockDBImpl(false);
        }

        /// <summary>
        /// LockDBのインスタンスを取得します。
        /// </summary>
        public static G2ResourceLockMgr Instance
        {
            // Double-checked creation, so the process normally shares one LockDBImpl and one
            // instance ID.
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new G2ResourceLockMgr();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// リソースに対する排他用ロックオブジェクト(単一編集可能)を作成します。
        /// </summary>
        /// <param name="resourceId">リソースを識別するためのフルパスを指定します。</param>
        /// <param name="resourceDescription">リソースを説明するための文字列です。</param>
        /// <returns>作成されたオブジェクトです。</returns>
        public IG2ResourceLock GetEditLockObject(string resourceId, string resourceDescription)
        {
            // A new object on each call: two objects for the same resource in one process share
            // the instance ID but keep separate counts.
            return new G2ResourceLock(_lockDB, false, resourceId, resourceDescription);
        }

        /// <summary>
        /// リソースに対する排他用ロックオブジェクト(複数編集可能)を作成します。
        /// </summary>
        /// <param name="resourceId">リソースを識別するためのフルパスを指定します。</param>
        /// <param name="resourceDescription">リソースを説明するための文字列です。</param>
        /// <returns>作成されたオブジェクトです。</returns>
        public IG2ResourceLock GetMultiEditLockObject(string resourceId, string resourceDescription)
        {
            return new G2ResourceLock(_lockDB, true, resourceId, resourceDescription);
        }

        /// <summary>
        /// リソースに対する排他ロック数(複数編集可能)を取得します。
        /// </summary>
        /// <param name="resourceId">リソースを識別するためのフルパスを指定します。</param>
        /// <returns>リソースに対しては共有で開かれている数です。</returns>
        public int GetMultiLockCount(string resourceId)
        {
            int ret = 0;
            // Yields 0 when no rows match and -1 when the query fails.
            _lockDB.GetCurLockCount(true, resourceId, out ret);
            return ret;
        }

        /// <summary>
        /// 動作しているインスタンスのインスタンスIDを取得します。
        /// </summary>
        /// <returns>インスタンスIDです。</returns>
        public string GetInstanceID()
        {
            return _lockDB.InstanceID;
        }

        /// <summary>
        /// 現在かけられているロックの一覧を取得します。
        /// </summary>
        /// <returns>ロックの一覧です。</returns>
        public IKVBagList GetLockList()
        {
            // Null when the query fails.
            return _lockDB.GetCurLockList(false);
        }

        /// <summary>
        /// 現在かけられている複数ロックの一覧を取得します。
        /// </summary>
        /// <returns>ロックの一覧です。</returns>
        public IKVBagList GetMultiLockList()
        {
            return _lockDB.GetCurLockList(true);
        }
    }
}
