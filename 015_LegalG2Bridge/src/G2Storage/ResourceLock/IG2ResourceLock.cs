using System;

namespace Legal.G2Bridge.G2Storage.ResourceLock
{
    /// <summary>
    /// リソースロック
    /// </summary>
    public interface IG2ResourceLock : IDisposable
    {
        /// <summary>
        /// テーブルロック取得判定値
        /// </summary>
        bool IsLockResource
        {
            // Reports whether this instance currently holds the lock.
            get;
        }

        /// <summary>
        /// テーブルロック
        /// </summary>
        /// <returns>実行結果</returns>
        bool LockResource();

        /// <summary>
        /// テーブルロック(リトライ回数指定)
        /// </summary>
        /// <param name="retry"></param>
        /// <returns></returns>
        bool LockResource(int retry);

        /// <summary>
        /// ロック解除
        /// </summary>
        /// <returns>実行結果</returns>
        bool UnlockResource();

        /// <summary>
        /// エラーが発生していた場合に取得
        /// </summary>
        /// <returns>発生した例外</returns>
        Exception GetLastError();
    }
}
