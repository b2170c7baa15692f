/*
 * Keeps a lock file open in write-lock mode from construction until Unlock or Dispose closes it,
 * so the lock lasts exactly as long as the stream stays open.
 */
using System;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    internal class ResouceTransaction : IDisposable
    {
        private bool disposed = false;

        private System.IO.Stream _lockStream = null;

        public ResouceTransaction(string lockFileName)
        {
            _lockStream = IOUtils.OpenTransactStream(lockFileName,IOUtils.TransactStreamMode.WriteLock,5);
        }

        ~ResouceTransaction()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The finalizer passes false and does not close the stream; only Dispose or Unlock
                // releases it.
                if (disposing)
                {
                    Unlock();
                }

                disposed = true;
            }
        }

        public void Unlock()
        {
            if (_lockStream != null)
            {
                _lockStream.Close();
                // Setting the field to null makes any later Unlock or Dispose call do nothing.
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
