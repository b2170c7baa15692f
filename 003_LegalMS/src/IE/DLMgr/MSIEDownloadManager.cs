// Stand-in for IE's download hand-over: the IE host is not here. When IE asks for the download
// manager, the moniker it passes is bound synchronously to a stream and fed to a session.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Legal.MS.IE.DLMgr
{
    [ComVisible(true)]
    public class MSIEDownloadManager : IMSIEDownloadManager, IDownloadManager
    {
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);
        private static Guid IID_IStream = new Guid("0000000C-0000-0000-C000-000000000046");

        /// <summary>
        /// Whether this manager takes the download of the given URL (display name).
        /// </summary>
        public virtual bool CanStartDownloadSession(string strDName)
        {
            return !string.IsNullOrEmpty(strDName);
        }

        public virtual MSIEDownloadSession CreateNewSessionInstance()
        {
            return new MSIEDownloadSession();
        }

        public IntPtr GetAddRefIDownloadManagerPtr()
        {
            return Marshal.GetComInterfaceForObject(this, typeof(IDownloadManager));
        }

        public int Download(IMoniker pmk, IBindCtx pbc, uint dwBindVerb, int grfBINDF, IntPtr pBindInfo,
            string pszHeaders, string pszRedir, uint uiCP)
        {
            string name;
            pmk.GetDisplayName(pbc, null, out name);
            if (!CanStartDownloadSession(name))
            {
                // IE falls back to its own download when the manager declines.
                return E_FAIL;
            }

            MSIEDownloadSession session = CreateNewSessionInstance();
            session.SetCtx(new MSIEDownloadSessionCtx(this, name));
            session.OnStartBinding();
            try
            {
                object obj;
                pmk.BindToStorage(pbc, null, ref IID_IStream, out obj);
                IStream stm = (IStream)obj;
                byte[] buf = new byte[8192];
                IntPtr pcb = Marshal.AllocHGlobal(sizeof(int));
                try
                {
                    uint total = 0;
                    while (true)
                    {
                        stm.Read(buf, buf.Length, pcb);
                        int read = Marshal.ReadInt32(pcb);
                        if (read <= 0)
                            break;
                        byte[] data = new byte[read];
                        Array.Copy(buf, data, read);
                        total += (uint)read;
                        session.OnProgress(total, 0, 0, name);
                        session.OnReadData(data);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pcb);
                }
                session.OnStopBinding(S_OK, null);
            }
            catch (Exception ex)
            {
                session.OnStopBinding(Marshal.GetHRForException(ex), ex.Message);
            }
            return S_OK;
        }
    }
}
