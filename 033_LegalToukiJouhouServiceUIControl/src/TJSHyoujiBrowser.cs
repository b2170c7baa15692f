/*
 * Browser control that, after each completed load, checks whether the page has a fixed title and
 * two named frames. If so, it raises TJSContentsDownloaded with an accessor over the main frame's
 * document, provided that frame's title is not one of two no-data titles and the message frame
 * shows no images. It also replaces the control's site with one that answers COM service queries
 * for a download manager. That site hands out the instance assigned to DownloadManager, and offers
 * nothing while that property is null.
 */
using System;
using System.Windows.Forms;
using Legal.MS.IE.DLMgr;
using Legal.MS.IE.Native;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Legal.MS.IE.WinForms;
using Legal.Util;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
  public class TJSHyoujiBrowser : TJSBrowserBase, ITJSHyoujiBrowser
  {
    public TJSHyoujiBrowser():base()
    {
    }

    protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
    {
      base.OnDocumentCompleted(e);
      // Any failure while inspecting the page is swallowed, so a malformed or half-loaded document
      // cannot break the completed event.
      try
      {
        HandleToukiJouhouEvent();
      }
      catch
      {
      }
    }

    private void HandleToukiJouhouEvent()
    {
      // DocumentCompleted also fires for individual frames; the page is only examined once the
      // whole control reports Complete.
      if (ReadyState != WebBrowserReadyState.Complete)
      {
        return;
      }

      HtmlDocument doc = this.Document;
      if ("登記情報表示".Equals(doc.Title))
      {
        try
        {
          // Waits as configured before the frames are read; a failing wait is ignored.
          TJSNavigatorConfig.Instance.DoWait();
        }
        catch 
        {
        }
        HtmlWindow window = doc.Window;
        HtmlWindow mainFrame = null;
        HtmlWindow msgFrame = null;
        // A missing frame leaves its variable null, and the check below then skips the page.
        try
        {
          mainFrame = window.Frames["mainFrame"];
          msgFrame = window.Frames["msgFrame"];
        }
        catch 
        {
        }

        if (msgFrame != null && mainFrame != null)
        {
          // Starts true, so a main-frame title that cannot be read still counts as having data;
          // only the two title markers below turn it off.
          bool hasToukiJouhouData = true;
          try
          {
            string mainF_title = mainFrame.Document.Title;
            //地番又は家屋番号一覧表示はデータなし
            if (mainF_title.Contains("地番又は家屋番号一覧表示"))
            {
              hasToukiJouhouData = false;
            }
            //商業・法人の請求事項再確認はデータなし
            else if (mainF_title.Contains("請求事項再確認（商業・法人登記情報）"))
            {
              hasToukiJouhouData = false;
            }
          }
          catch
          {
          }
          if (hasToukiJouhouData)
          {
            // The event is raised only while the message frame contains no img element.
            if (msgFrame.Document.GetElementsByTagName("img").Count == 0)
            {
              WebDoc.TJSContentsAccesor accesor = new WebDoc.TJSContentsAccesor(mainFrame.Document);
              OnTJSContentsDownloaded(new TJSContentsDownloadedEventArgs(accesor, this));
            }
          }
        }
      }
    }

    public event EventHandler<TJSContentsDownloadedEventArgs> TJSContentsDownloaded;
    protected void OnTJSContentsDownloaded(TJSContentsDownloadedEventArgs e)
    {
      if (TJSContentsDownloaded != null)
      {
        TJSContentsDownloaded(this, e);
      }
    }

    /// <summary>
    /// Supplies the custom site so the browser's service queries reach QueryService below.
    /// </summary>
    protected override WebBrowserSiteBase CreateWebBrowserSiteBase()
    {
      return new ExtendedWebBrowserSite(this);
    }

    /// <summary>
    /// COM service-provider interface declared with its fixed interface GUID so the site class can
    /// implement it.
    /// </summary>
    [ComImport(), Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleServiceProvider
    {
      /// <summary>
      /// PreserveSig keeps the HRESULT as the int return value instead of turning failures into
      /// exceptions.
      /// </summary>
      [MethodImpl(MethodImplOptions.PreserveSig)]
      int QueryService(
        [In]
    ref Guid guidService,
        [In]
    ref Guid riid,
        out IntPtr ppvObject);
    }

    protected class ExtendedWebBrowserSite : System.Windows.Forms.WebBrowser.WebBrowserSite, IOleServiceProvider
    {
      public static Guid SID_SDownloadManager = new Guid("988934A4-064B-11D3-BB80-00104B35E7F9");
      public static Guid IID_IDownloadManager = new Guid("988934A4-064B-11D3-BB80-00104B35E7F9");

      private readonly TJSHyoujiBrowser _host = null;

      public ExtendedWebBrowserSite(TJSHyoujiBrowser host) : base(host) 
      {
        _host = host;
      }

      /// <summary>
      /// Answers only when the host has a DownloadManager and both the service GUID and the
      /// interface GUID equal the constants above; every other request gets a null pointer and the
      /// no-interface result.
      /// </summary>
      public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
      {
        int hr = HR_E_NOINTERFACE;
        ppvObject = IntPtr.Zero;

        if (_host != null && _host.DownloadManager != null)
        {
          if (guidService == SID_SDownloadManager && riid == IID_IDownloadManager)
          {
            ppvObject = _host.DownloadManager.GetAddRefIDownloadManagerPtr();
            hr = NativeConstants.S_OK;
          }
        }
        return hr;
      }

      const int HR_E_NOINTERFACE = -2147467262;

    }

    #region "IEBrowser.DownloadManager"

    /// <summary>
    /// Download manager offered to the browser through QueryService; while null, no manager is
    /// offered.
    /// </summary>
    public IMSIEDownloadManager DownloadManager
    {
      get
      {
        return _dlMgr;
      }
      set
      {
        _dlMgr = value;
      }
    }
    private IMSIEDownloadManager _dlMgr;

    #endregion




  }
}
