/*
 * Provides a lock shared across processes and machines, held by keeping a lock file open for
 * writing. Only readers may share the open file, and it contains "machine：user" for the current
 * environment. If the file cannot be created, the constructor reads who holds it. It takes the
 * lock over only when the recorded machine and user match this environment and no other handle
 * still has the file open for writing. Dispose closes the streams and deletes the file only if
 * this instance created it.
 */
using System;
using System.IO;

namespace JalsaLia.Sync
{
    /// <summary>
    /// ファイル用ロックオブジェクト
    /// </summary>
    internal class LockWithFile : IDisposable
    {
        #region private members
        string _fileName;
        FileStream _fs;
        TextWriter _tw;
        #endregion
        #region constructors
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName"></param>
        public LockWithFile(string fileName)
        {
            this.LockedMachineName = string.Empty;
            this.LockedUserName = string.Empty;
            try
            {
                // ロック用ファイルに自分のネットワーク情報を書き込む
                this._fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                this._tw = new StreamWriter(this._fs);
                this._tw.Write(Environment.MachineName + "：" + Environment.UserName);
                this._tw.Flush();
            }
            catch { }
            // _fs is null when opening the file for writing failed, for example because another
            // handle has it open.
            if (this._fs == null)
            { // ロックに失敗
                IsLocked = false;
                // ロック情報の中身をチェックする（以前に自分がロックしたかどうかの確認）
                try
                {
                    using (FileStream readfs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (TextReader tr = new StreamReader(readfs))
                        {
                            // Appending the separator makes Split always return at least two
                            // parts. "HOST：user" gives ["HOST", "user", ""], and a null line gives
                            // two empty strings.
                            var value = (tr.ReadLine() + "：");
                            var arr = value.Split('：');
                            this.LockedMachineName = arr[0];
                            this.LockedUserName = arr[1];

                        }
                    }
                }
                catch { }
                // A leftover lock from this same machine and user is treated as held unless a live
                // process still has it open. _fileName stays empty, so Unlock leaves that file in
                // place.
                if (Environment.MachineName == this.LockedMachineName && Environment.UserName == this.LockedUserName)
                {// 前回の処理中にエラーが発生してしまってロックファイルが残ってしまったことを想定
                    // ロック解除可能
                    try
                    {
                        // A file still open for writing by a live process cannot be opened here.
                        using (new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) { }
                        this._fileName = string.Empty;
                        IsLocked = true;
                    }
                    catch { }
                }
            }
            else
            {
                // _fileName is set only on this path, so only a lock created here deletes its file
                // on Dispose.
                this._fileName = fileName;
                this.LockedMachineName = Environment.MachineName;
                this.LockedUserName = Environment.UserName;
                IsLocked = true;
            }
        }
        #endregion

        #region public property
        /// <summary>
        /// ロック成功：真、ロック失敗：偽
        /// </summary>
        public bool IsLocked { get; private set; }
        /// <summary>
        /// （ロックが失敗した場合に取得可能）ロック中のマシン名
        /// </summary>
        public string LockedMachineName { get; private set; }
        /// <summary>
        /// （ロックが失敗した場合に取得可能）ロック中のユーザー名
        /// </summary>
        public string LockedUserName { get; private set; }
        #endregion

        #region public method
        /// <summary>
        /// ロック解除
        /// </summary>
        public void Unlock()
        {
            this.Dispose();
        }
        #endregion

        #region IDisposable メンバ
        /// <summary>
        /// ロック解除
        /// </summary>
        public void Dispose()
        {
            // The writer and stream are closed before the delete, because Windows cannot delete a
            // file while this handle holds it open without delete sharing.
            if (this._tw != null)
            {
                try
                {
                    this._tw.Close();
                    this._tw.Dispose();
                }
                catch { }
                this._tw = null;
            }
            if (this._fs != null)
            {
                try
                {
                    this._fs.Close();
                    this._fs.Dispose();
                }
                catch { }
                this._fs = null;
            }
            // ロック用ファイルを削除（他の同期処理に使用!!!）
            try
            {
                // Delete failures are ignored, and IsLocked becomes false either way. Calling
                // Dispose again finds null fields and only retries the delete.
                if (!string.IsNullOrEmpty(this._fileName))
                {
                    File.Delete(this._fileName);
                }
            }
            catch { }
            IsLocked = false;
        }
        #endregion

    }
}
