/*
 * Extends the basic browser with a settable IE download manager and an event whose arguments carry
 * downloaded content.
 */
using System;
using System.Windows.Forms;
using Legal.MS.IE.DLMgr;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public interface ITJSHyoujiBrowser : ITJSBrowser
    {
        event EventHandler<TJSContentsDownloadedEventArgs> TJSContentsDownloaded;

        IMSIEDownloadManager DownloadManager
        {
            get;
            set;
        }
    }
}
