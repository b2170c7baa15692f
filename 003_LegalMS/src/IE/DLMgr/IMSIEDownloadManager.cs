using System;

namespace Legal.MS.IE.DLMgr
{
    /// <summary>
    /// A download manager that a browser site hands to IE when IE asks for SID_SDownloadManager.
    /// </summary>
    public interface IMSIEDownloadManager
    {
        /// <summary>
        /// The IDownloadManager pointer of this manager, with a reference added for the caller.
        /// </summary>
        IntPtr GetAddRefIDownloadManagerPtr();
    }
}
