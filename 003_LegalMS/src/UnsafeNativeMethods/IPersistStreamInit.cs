using System;
using System.Runtime.InteropServices;

namespace UnsafeNativeMethods
{
    /// <summary>
    /// OLE IPersistStreamInit, up to Save (the members called); the vtable order is kept.
    /// </summary>
    [ComImport, Guid("7FD52380-4E07-101B-AE2D-08002B2EC713"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStreamInit
    {
        void GetClassID(out Guid pClassID);

        [PreserveSig]
        int IsDirty();

        void Load([In, MarshalAs(UnmanagedType.Interface)] IStream pstm);

        void Save([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);
    }
}
