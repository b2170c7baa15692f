/*
 * Holds a lock on a lock file for as long as a stream opened on it by IOUtils in Exclude mode
 * stays open. Closing that stream, through Unlock or Dispose, releases the lock.
 */
using System;
using System.IO;
using JalsaLia.Util.IO;

namespace JalsaLia.SecuredStorage.Auth {
    class SafeLockTransaction : IDisposable
    {
        private Stream _lockStream;

        public SafeLockTransaction(String lockFile)
        {
            _lockStream = IOUtils.OpenTransactStream(lockFile, IOUtils.TransactStreamMode.Exclude);
        }

        bool disposed;

        /// <summary>
        /// The finalizer marks the object disposed without closing the stream.
        /// </summary>
        ~SafeLockTransaction()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Unlock();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Can be called more than once, because the stream is nulled after it is closed, so a
        /// later Dispose does nothing more.
        /// </summary>
        public void Unlock()
        {
            if (_lockStream != null)
            {
                _lockStream.Close();
                _lockStream = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
