using System;
using System.IO;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace UnsafeNativeMethods
{
    /// <summary>
    /// An OLE IStream over a .NET Stream, so that COM objects can read and write it.
    /// </summary>
    public class ComStreamFromDataStream : IStream
    {
        private const int STG_E_INVALIDFUNCTION = unchecked((int)0x80030001);
        private const int STGTY_STREAM = 2;

        protected Stream dataStream;

        public ComStreamFromDataStream(Stream dataStream)
        {
            if (dataStream == null)
                throw new ArgumentNullException("dataStream");
            this.dataStream = dataStream;
        }

        public int Read(IntPtr buf, int length)
        {
            byte[] buffer = new byte[length];
            int read = dataStream.Read(buffer, 0, length);
            Marshal.Copy(buffer, 0, buf, read);
            return read;
        }

        public int Write(IntPtr buf, int length)
        {
            byte[] buffer = new byte[length];
            Marshal.Copy(buf, buffer, 0, length);
            dataStream.Write(buffer, 0, length);
            return length;
        }

        public long Seek(long offset, int origin)
        {
            // STREAM_SEEK_SET, _CUR and _END are 0, 1 and 2, as SeekOrigin.
            return dataStream.Seek(offset, (SeekOrigin)origin);
        }

        public void SetSize(long value)
        {
            dataStream.SetLength(value);
        }

        public long CopyTo(IStream pstm, long cb, long[] pcbRead)
        {
            const int chunk = 4096;
            IntPtr buf = Marshal.AllocHGlobal(chunk);
            long read = 0, written = 0;
            try
            {
                while (read < cb)
                {
                    int n = Read(buf, (int)Math.Min(chunk, cb - read));
                    if (n == 0)
                        break;
                    read += n;
                    written += pstm.Write(buf, n);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
            if (pcbRead != null && pcbRead.Length > 0)
                pcbRead[0] = read;
            return written;
        }

        public void Commit(int grfCommitFlags)
        {
            dataStream.Flush();
        }

        public void Revert()
        {
            // Writes go straight to the data stream (direct mode): there is nothing to revert.
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException(null, STG_E_INVALIDFUNCTION);
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw new COMException(null, STG_E_INVALIDFUNCTION);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG();
            pstatstg.type = STGTY_STREAM;
            pstatstg.cbSize = dataStream.Length;
        }

        public IStream Clone()
        {
            throw new COMException(null, STG_E_INVALIDFUNCTION);
        }
    }
}
