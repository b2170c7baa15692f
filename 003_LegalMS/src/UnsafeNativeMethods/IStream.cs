using System;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace UnsafeNativeMethods
{
    /// <summary>
    /// OLE IStream, in vtable order; ComStreamFromDataStream implements it for COM to call.
    /// </summary>
    [ComImport, Guid("0000000C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStream
    {
        int Read(IntPtr buf, int len);

        int Write(IntPtr buf, int len);

        long Seek(long dlibMove, int dwOrigin);

        void SetSize(long libNewSize);

        long CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, long cb, [Out, MarshalAs(UnmanagedType.LPArray)] long[] pcbRead);

        void Commit(int grfCommitFlags);

        void Revert();

        void LockRegion(long libOffset, long cb, int dwLockType);

        void UnlockRegion(long libOffset, long cb, int dwLockType);

        void Stat(out STATSTG pstatstg, int grfStatFlag);

        [return: MarshalAs(UnmanagedType.Interface)]
        IStream Clone();
    }
}
