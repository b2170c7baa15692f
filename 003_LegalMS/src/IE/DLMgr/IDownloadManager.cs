using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Legal.MS.IE.DLMgr
{
    /// <summary>
    /// IE's IDownloadManager (urlmon): IE calls Download instead of showing its own download dialog.
    /// </summary>
    [ComVisible(true), ComImport, Guid("988934A4-064B-11D3-BB80-00104B35E7F9"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDownloadManager
    {
        [PreserveSig]
        int Download(
            [In, MarshalAs(UnmanagedType.Interface)] IMoniker pmk,
            [In, MarshalAs(UnmanagedType.Interface)] IBindCtx pbc,
            [In] uint dwBindVerb,
            [In] int grfBINDF,
            [In] IntPtr pBindInfo,
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszHeaders,
            [In, MarshalAs(UnmanagedType.LPWStr)] string pszRedir,
            [In] uint uiCP);
    }
}
