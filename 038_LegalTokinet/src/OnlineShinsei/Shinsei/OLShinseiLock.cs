using System;
using JalsaLia.Sync;

namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
    /// <summary>
    /// オンライン申請のロックオブジェクト（ロックファイルによる排他は JalsaLia.Sync.LockWithFile が行う）
    /// </summary>
    public class OLShinseiLock : IDisposable
    {
        private LockWithFile _lock;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="lockFile">ロックファイル</param>
        public OLShinseiLock(string lockFile)
        {
            this._lock = new LockWithFile(lockFile);
        }

        /// <summary>
        /// ロック成功：真、ロック失敗：偽
        /// </summary>
        public bool IsLocked { get { return this._lock.IsLocked; } }
        /// <summary>
        /// （ロックが失敗した場合に取得可能）ロック中のマシン名
        /// </summary>
        public string LockedMachineName { get { return this._lock.LockedMachineName; } }
        /// <summary>
        /// （ロックが失敗した場合に取得可能）ロック中のユーザー名
        /// </summary>
        public string LockedUserName { get { return this._lock.LockedUserName; } }

        /// <summary>
        /// ロック解除
        /// </summary>
        public void Unlock()
        {
            this._lock.Unlock();
        }

        /// <summary>
        /// ロック解除
        /// </summary>
        public void Dispose()
        {
            this._lock.Dispose();
        }
    }
}
