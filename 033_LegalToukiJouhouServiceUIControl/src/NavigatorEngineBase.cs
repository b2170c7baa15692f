/*
 * Runs a request through the site. Navigate stores the request, derives the output file name,
 * marks the navigation as running and sends the site browser to the start page. Each page the
 * browser then completes arrives through the handler wired by Init. That handler swaps the current
 * page, saves any logout form the page offers and calls OnWebSiteDocCompleted, where derived
 * engines post commands back to the navigator control. A download from the contents browser is
 * copied to the output file, and then, on success or failure, FinishNavigation stores the reason
 * and message and raises TJSNavigationFinished. Terminate unwires the page handler and logs out.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Legal.ToukiJouhouService.DataModel;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// Base of the navigator engines: follows the site browser's pages, keeps the request being
    /// run, logs in and opens the service when a page is not handled by the engine, saves the
    /// downloaded contents, and reports the end of the navigation.
    /// </summary>
    public abstract class NavigatorEngineBase : ITJSNavigatorEngine
    {
        private readonly ITJSNavigatorControl _naviCtrl;
        private readonly SyozaiResolver _syozaiResolver = new SyozaiResolver();
        /// <summary>
        /// The last page reported by the site browser. It is null until the first page arrives, and
        /// again whenever the browser reports a page with no document.
        /// </summary>
        private ITJSWebDoc _curDoc;
        private TJSSeikyuuCtx _curCtx;
        /// <summary>
        /// True from Navigate until FinishNavigation or Terminate. While it is false, downloads are
        /// dropped and the automatic login steps post nothing.
        /// </summary>
        private bool _inNavigation;
        private bool _init;
        private string _downloadDir = Path.GetTempPath();
        private string _downloadedPath = string.Empty;
        /// <summary>
        /// NoInit until the first Navigate and InNavigation while a navigation runs. After that it
        /// holds the reason given to FinishNavigation.
        /// </summary>
        private TJSNavigationFinishReason _finishReason = TJSNavigationFinishReason.NoInit;
        private string _errorMessage = string.Empty;
        private string _startUrl;
        /// <summary>
        /// The contents browser currently subscribed to. It is kept so that its handler can be
        /// removed when the browser is replaced.
        /// </summary>
        private ITJSHyoujiBrowser _hyoujiBrowser;

        /// <summary>
        /// The confirmation form data of the current request.
        /// </summary>
        protected NameValueCollection _seikyuuKakuninFormData;

        /// <summary>
        /// A null control throws ArgumentNullException, so every other member can use the control
        /// without checking it.
        /// </summary>
        protected NavigatorEngineBase(ITJSNavigatorControl naviCtrl)
        {
            if (naviCtrl == null)
                throw new ArgumentNullException("naviCtrl");
            this._naviCtrl = naviCtrl;
        }

        #region 派生クラス向け

        protected ITJSNavigatorControl NavigatorControl
        {
            get { return this._naviCtrl; }
        }

        protected ITJSWebDoc CurrentWebDoc
        {
            get { return this._curDoc; }
        }

        protected TJSSeikyuuCtx CurrentSeikyuuCtx
        {
            get { return this._curCtx; }
        }

        protected bool InNavigation
        {
            get { return this._inNavigation; }
        }

        protected SyozaiResolver SyozaiResolver
        {
            get { return this._syozaiResolver; }
        }

        /// <summary>
        /// The first page of a navigation, unless NavigationStartUrl is set.
        /// </summary>
        public virtual string GetInitSiteUrl()
        {
            return "https://www.touki.or.jp/";
        }

        /// <summary>
        /// Runs after the navigation state is reset and before the start page is requested. A
        /// TJSNavigationException thrown here ends the navigation with that exception's reason and
        /// message, and the site browser is never sent to the start page.
        /// </summary>
        protected virtual void OnStartNavigation()
        {
        }

        /// <summary>
        /// Called each time the site browser has loaded a page; CurrentWebDoc is the new page.
        /// </summary>
        protected virtual void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
        }

        protected void SetSeikyuuKakuninFormData(NameValueCollection data)
        {
            this._seikyuuKakuninFormData = data;
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the check and the
        /// call cannot cause a call on null.
        /// </summary>
        protected void OnTJSSeikyuuStart(TJSSeikyuuStartEventArgs e)
        {
            EventHandler<TJSSeikyuuStartEventArgs> handler = this.TJSSeikyuuStart;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Ends the navigation with the given reason and message.
        /// </summary>
        protected void FinishNavigation(TJSNavigationFinishedEventArgs e)
        {
            // The flag is cleared before the handlers run, so pages and downloads arriving from
            // then on are ignored. NavigationFinishReason and ErrorMessage already hold the new
            // values when the handlers read them.
            this._inNavigation = false;
            this._finishReason = e.Reason;
            this._errorMessage = e.Message;
            EventHandler<TJSNavigationFinishedEventArgs> handler = this.TJSNavigationFinished;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The contents have been handled: the navigation ends with this result.
        /// </summary>
        protected virtual void OnTJSContentsDownloaded(TJSNavigationFinishReason reason, string msg)
        {
            FinishNavigation(new TJSNavigationFinishedEventArgs(reason, msg));
        }

        /// <summary>
        /// Saves the downloaded contents to DownloadedContentsFilePath.
        /// </summary>
        protected virtual void HandleTJSContentsDownloadedEvent(TJSContentsDownloadedEventArgs e)
        {
            // A download that arrives while no navigation is running is neither saved nor
            // reported.
            if (!this._inNavigation)
                return;
            // Starts as Success; only a caught exception changes the reason and the message.
            TJSNavigationFinishReason reason = TJSNavigationFinishReason.Success;
            string msg = string.Empty;
            try
            {
                if (e.Contents == null || e.Contents.IsErrorContents)
                    throw new TJSNavigationException("登記情報が取得できませんでした", TJSNavigationFinishReason.SeikyuuError);

                string dir = Path.GetDirectoryName(this.DownloadedContentsFilePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                using (Stream src = e.Contents.GetToukiJouhouStream())
                {
                    if (src == null)
                        throw new TJSNavigationException("登記情報が取得できませんでした", TJSNavigationFinishReason.SeikyuuError);
                    using (Stream dst = IOUtils.GetOutputStream(this.DownloadedContentsFilePath))
                    {
                        IOUtils.CopyStream(src, dst);
                    }
                }
            }
            catch (TJSNavigationException ee)
            {
                Log.Write(ee);
                reason = ee.Reason;
                msg = ee.Message;
            }
            catch (Exception ee)
            {
                // Any other exception, such as an IO error while creating the folder or writing
                // the file, ends the navigation with SaveFail and the exception's message.
                Log.Write(ee);
                reason = TJSNavigationFinishReason.SaveFail;
                msg = ee.Message;
            }
            OnTJSContentsDownloaded(reason, msg);
        }

        /// <summary>
        /// Picks the link of the current location selection page through the resolver and posts
        /// the click on it.
        /// </summary>
        protected void ResolveSyozaiLinkPage()
        {
            // Only valid while the current page is a location selection page. Any other page type
            // makes this cast throw, and a null page throws at the first call on doc; neither
            // exception is caught here.
            ITJWebDocFudousanSyozaiSentaku doc = (ITJWebDocFudousanSyozaiSentaku)this.CurrentWebDoc;
            // The resolver receives the page's links, its selection mode and whether the selection
            // may be finished, and returns the href to follow.
            string href = this.SyozaiResolver.GetSyozaiSentakuHref(doc.GetLinkItems(), doc.SentakuMode,
                doc.CanSentakuSyuuryou());
            ITJSCmd cmd = doc.GetCmd(TJSCmdType.SelectSyozai, href);
            // When there is no command for the href, this method throws to its caller instead of
            // ending the navigation itself.
            if (cmd == null)
                throw new TJSNavigationException("所在を選択できませんでした", TJSNavigationFinishReason.NavigationError);
            this.NavigatorControl.PostExecuteCmd(cmd);
        }

        /// <summary>
        /// For a page the engine does not handle: from the entrance page to the login page, login
        /// with the request's account, and from the service menu to the request's service. An
        /// error page ends the navigation.
        /// </summary>
        protected void GotoAutoLoginAndSeikyuuMainPage()
        {
            // Before the first page, or once the navigation has ended, no command is posted.
            if (this.CurrentWebDoc == null || !this._inNavigation)
                return;
            // Stays null for any other page type, so nothing is posted and the navigation is left
            // as it is.
            ITJSCmd cmd = null;
            try
            {
                switch (this.CurrentWebDoc.WebDocType)
                {
                    case TJSWebDocType.TJWdEntrance:
                        cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToLoginPage, null);
                        break;
                    case TJSWebDocType.TJWdLogin:
                        cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.DoLogin, this.CurrentSeikyuuCtx.UserAccount);
                        break;
                    case TJSWebDocType.TJWdServiceMenu:
                        cmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToService, this.CurrentSeikyuuCtx.ServiceKubun);
                        break;
                    case TJSWebDocType.TJWdError:
                        // An error page is turned into an exception so that the catch below ends
                        // the navigation with SeikyuuError.
                        throw new TJSNavigationException("エラー画面が表示されました", TJSNavigationFinishReason.SeikyuuError);
                }
            }
            catch (TJSNavigationException ee)
            {
                Log.Write(ee);
                FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
                return;
            }
            if (cmd != null)
                this.NavigatorControl.PostExecuteCmd(cmd);
        }

        /// <summary>
        /// The browser that shows the registry contents; its downloads are handled by this engine.
        /// </summary>
        public void SetHyoujiBrowser(ITJSHyoujiBrowser browser)
        {
            // The previous browser is unsubscribed first, so replacing or clearing the browser
            // never leaves a stale handler. Passing the same browser again ends with exactly one
            // handler.
            if (this._hyoujiBrowser != null)
                this._hyoujiBrowser.TJSContentsDownloaded -= HyoujiBrowser_TJSContentsDownloaded;
            this._hyoujiBrowser = browser;
            if (browser != null)
                browser.TJSContentsDownloaded += HyoujiBrowser_TJSContentsDownloaded;
        }

        #endregion

        private void HyoujiBrowser_TJSContentsDownloaded(object sender, TJSContentsDownloadedEventArgs e)
        {
            HandleTJSContentsDownloadedEvent(e);
        }

        private void WebSiteBrowser_TJSWebSiteDocCompleted(object sender, TJSWebSiteDocCompletedEventArgs e)
        {
            // The outgoing page is kept so that OnWebSiteDocCompleted receives it.
            ITJSWebDoc prev = this._curDoc;
            this._curDoc = e.Document;
            if (this._curDoc != null)
            {
                // The latest logout form is kept so the session can be closed later.
                try
                {
                    // A failure while reading or saving the logout form is only logged, so the
                    // derived engine still sees the page.
                    LogoutCache cache = this._curDoc.GetLogoutCache();
                    if (cache != null)
                        cache.Save();
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }
            OnWebSiteDocCompleted(prev);
        }

        #region ITJSNavigatorEngine メンバ

        public void Init()
        {
            // Repeated calls do nothing until Terminate clears the flag.
            if (this._init)
                return;
            this._init = true;
            this._naviCtrl.WebSiteBrowser.TJSWebSiteDocCompleted += WebSiteBrowser_TJSWebSiteDocCompleted;
            this._naviCtrl.OnInit();
        }

        /// <summary>
        /// Stops the navigation and logs out of the site with the cached logout form.
        /// </summary>
        public void Terminate()
        {
            // Cleared first, so no page or download handled during teardown acts on the request.
            this._inNavigation = false;
            if (this._init)
            {
                this._naviCtrl.WebSiteBrowser.TJSWebSiteDocCompleted -= WebSiteBrowser_TJSWebSiteDocCompleted;
                this._init = false;
            }
            SetHyoujiBrowser(null);
            try
            {
                // Logs out with the last form saved by the page handler. Any failure is logged and
                // does not stop Terminate.
                LogoutCache cache = LogoutCache.Load();
                if (cache != null)
                    cache.Logout();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        public string DownloadContentsDirectory
        {
            get { return this._downloadDir; }
            set { this._downloadDir = value; }
        }

        public void Navigate(TJSSeikyuuCtx ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            if (!this._init)
                Init();
            this._curCtx = ctx;
            // Form data and the error message from an earlier request are cleared so that they are
            // not reported for this one.
            this._seikyuuKakuninFormData = null;
            this._errorMessage = string.Empty;
            // The file name is the request id, or a new 32-digit hex GUID when the id is null or
            // empty. For example, id ABC with folder C:\Temp gives C:\Temp\ABC.pdf.
            string name = string.IsNullOrEmpty(ctx.SeikyuuID) ? Guid.NewGuid().ToString("N") : ctx.SeikyuuID;
            this._downloadedPath = Path.Combine(this.DownloadContentsDirectory, name + ".pdf");
            this._inNavigation = true;
            this._finishReason = TJSNavigationFinishReason.InNavigation;

            // Exceptions from the control's start are not caught here; only the engine's own hook
            // below is guarded.
            this._naviCtrl.OnStartNavigation();
            try
            {
                OnStartNavigation();
            }
            catch (TJSNavigationException ee)
            {
                Log.Write(ee);
                FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
                return;
            }
            this._naviCtrl.WebSiteBrowser.NavigateTo(this.NavigationStartUrl);
        }

        public string DownloadedContentsFilePath
        {
            get { return this._downloadedPath; }
        }

        public TJSNavigationFinishReason NavigationFinishReason
        {
            get { return this._finishReason; }
        }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
        }

        public string NavigationStartUrl
        {
            // Both null and empty fall back to GetInitSiteUrl, so setting an empty string restores
            // the default page.
            get { return string.IsNullOrEmpty(this._startUrl) ? GetInitSiteUrl() : this._startUrl; }
            set { this._startUrl = value; }
        }

        public void SetSyozaiSelector(ITJSSyozaiSelector selector)
        {
            this._syozaiResolver.SetSyozaiSelector(selector);
        }

        /// <summary>
        /// Null after each Navigate until a derived engine calls SetSeikyuuKakuninFormData.
        /// </summary>
        public NameValueCollection SeikyuuKakuninFormData
        {
            get { return this._seikyuuKakuninFormData; }
        }

        /// <summary>
        /// Raised by FinishNavigation on every ending, whether success, failure or an error page.
        /// </summary>
        public event EventHandler<TJSNavigationFinishedEventArgs> TJSNavigationFinished;

        public event EventHandler<TJSSeikyuuStartEventArgs> TJSSeikyuuStart;

        #endregion

        private static readonly ILog Log = Logger.GetLog(typeof(NavigatorEngineBase));
    }
}
