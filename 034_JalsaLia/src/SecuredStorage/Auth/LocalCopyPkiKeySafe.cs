/*
 * Works on a temporary copy of a local key safe file and writes it back on close. Open takes a
 * lock on a sibling .lock file only when writable, then opens the copy through the PkiKeySafeMgr
 * instance; TempFile makes the copy on its first read. Dispose, reached through Close, copies the
 * temp file back over the original only when a lock transaction is held, then releases the lock
 * and deletes the copy. Discard releases the lock first, so nothing is written back.
 */
using System;
using System.IO;

using Legal.LibComWrapper.PKI;
using JalsaLia.Util.IO;

namespace JalsaLia.SecuredStorage.Auth {

    /// <summary>
    /// 影印一份本地端安全儲存空間。使用者開啟此金鑰安全空間後，
    /// 修改資料時均會修改影印檔，關閉後才會寫回原有的安全空間。
    /// </summary>
    class LocalCopyPkiKeySafe : IDisposable
    {
        private String _filepath;

        /// <summary>
        /// Taken from PkiKeySafeMgr.Instance and disposed along with this object.
        /// </summary>
        private PkiKeySafeMgr _ksmgr = PkiKeySafeMgr.Instance;

        /// <summary>
        /// Set only by a writable Open; whether it is non-null is what tells Dispose to write the
        /// copy back.
        /// </summary>
        private SafeLockTransaction _transaction;
        /// <summary>
        /// Cached temp-copy path: null until TempFile is first read, then fixed for the object's
        /// lifetime.
        /// </summary>
        private String _tempFile;

        protected bool disposed;

        /// <summary>
        /// 設定一個安全空間的影印檔。
        /// </summary>
        /// <param name="filepath">影印前的本地安全空間檔</param>
        public LocalCopyPkiKeySafe(String filepath)
        {
            _filepath = filepath;
        }

        ~LocalCopyPkiKeySafe()
        {
            Dispose(false);
        }

        /// <summary>
        /// 取得安全空間檔對應的鎖定檔路徑。
        /// </summary>
        private String LockFile
        {
            get
            {
                if (String.IsNullOrEmpty(_filepath))
                    return null;
                else
                    return Path.ChangeExtension(_filepath,".lock");
            }
        }

        /// <summary>
        /// 取得影印檔路徑，如果尚無影印檔，則直接影印一份。
        /// 這裡會以 GUID 當做檔名，影印檔存放在 OS 提供的暫存目錄中。
        /// </summary>
        private String TempFile
        {
            get
            {
                if (_tempFile == null)
                {
                    if (String.IsNullOrEmpty(_filepath))
                        return null;

                    // Copies go under legal\safe in the OS temp directory. CreateDirectory does
                    // nothing if the folder exists, and the GUID file name keeps copies from
                    // separate instances apart.
                    string tmpdir = Path.Combine(Path.GetTempPath(), @"legal\safe");
                    Directory.CreateDirectory(tmpdir);
                    String tmpfile = Path.Combine(tmpdir, Guid.NewGuid().ToString());
                                
                    // If the original is missing, no copy is made and the path names a file that
                    // does not exist yet; openKeySafeEz is left to handle that through
                    // fAutoCreated.
                    if (File.Exists(_filepath)) 
                    {
                        CopyFile(_filepath, tmpfile);
                    }
                    _tempFile = tmpfile;
                }
                return _tempFile;
            }
        }

        /// <summary>
        /// 開啟影印後的安全空間檔。若writable為true且原檔不存在，則會將呼叫 openEz
        /// 時的 fAutoCreated=true。
        /// </summary>
        /// <param name="writable">設定是否允許寫入</param>
        /// <param name="pwszUsrName">安全儲存空間上UI上顯示的使用者名稱</param>
        /// <param name="pwszPwd">登入時的密碼</param>
        /// <param name="hWnd">視窗Handle</param>
        /// <returns>金鑰安全空間的物件</returns>
        public PkiKeySafe Open(bool writable, String pwszUsrName, String pwszPwd, IntPtr hWnd)
        {
            if (String.IsNullOrEmpty(_filepath)) return null;

            // Read-only opens take no lock and never auto-create, so closing them writes nothing
            // back.
            bool fAutoCreated = false;
            if (writable)
            {
                // we can't copy file to temp here instead of in CreateX, 
                // because fAutoCreated should be set before copy file

                // lock the file
                _transaction = new SafeLockTransaction(LockFile);
                // only create new safe if file is not existed
                if (!File.Exists(_filepath))
                    fAutoCreated = true;
            }
            // Reading TempFile here makes the copy, after the existence check above has run.
            return _ksmgr.openKeySafeEz(fAutoCreated,
                    TempFile, 
                    pwszUsrName, 
                    pwszPwd, 
                    hWnd);
        }

        /// <summary>
        /// 檔案複製
        /// </summary>
        /// <param name="src">來源檔案名稱</param>
        /// <param name="dst">目的檔案名稱</param>
        private void CopyFile(String src, String dst)
        {
            using (Stream input = IOUtils.GetInputStream(src))
            {
                using (Stream output = IOUtils.GetOutputStream(dst))
                {
                    IOUtils.CopyStream(input, output);
                }
            }
        }

        /// <summary>
        /// Only the disposing path cleans up. From the finalizer it just marks the object disposed,
        /// so unlocking and writing back depend on Close, Discard or Dispose being called.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_ksmgr != null)
                    {
                        _ksmgr.Dispose();
                        _ksmgr = null;
                    }

                    // remove lock
                    if (_transaction != null)
                    {
                        // The write-back happens before the transaction is disposed, so the
                        // original is overwritten while the lock is still held.
                        CopyFile(TempFile, _filepath);
                        _transaction.Dispose();
                        _transaction = null;
                    }

                    // The copy is deleted on every disposing call, whether or not it was written
                    // back.
                    if (File.Exists(TempFile))
                        File.Delete(TempFile);
                }
                disposed = true;
            }
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the lock and deletes the copy without writing it back to the original.
        /// </summary>
        public void Discard()
        {
            // Clearing _transaction before calling Dispose makes Dispose skip the copy-back
            // branch.
            if (_transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
            Dispose();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
