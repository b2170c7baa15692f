/*
 * Each run starts by clearing the kept informer path and giving the location resolver the
 * request's location context. Each completed page is then handled by type: the search page is
 * linked back to this engine and to a message pump and yields a command built from the request,
 * location-choice pages go to location resolution, and any failure ends the navigation with a
 * reason. A download reported by the page is copied twice before the navigation ends.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// Drives the online search gateway's condition page (MOJOTGSearchPage): fills it from the
    /// request, resolves the location pages, and keeps the informer file that the page downloads.
    /// </summary>
    internal class MOJOPSNavigatorEngine2013 : NavigatorEngineBase, IMOJOPSNavigatorEngine
    {
        /// <summary>
        /// Empty until both copies of a download succeed, and cleared again at each navigation
        /// start.
        /// </summary>
        private string _informerFilePath = string.Empty;

        public MOJOPSNavigatorEngine2013(ITJSNavigatorControl naviCtrl)
            : base(naviCtrl)
        {
        }

        public override string GetInitSiteUrl()
        {
            // The gateway URL is handed in through NavigationStartUrl.
            return "about:blank";
        }

        /// <summary>
        /// True once the navigation has ended, so the page's wait loops stop.
        /// </summary>
        public bool IsTerminated
        {
            get { return !this.InNavigation; }
        }

        public string InformerfFilePath
        {
            get { return this._informerFilePath; }
        }

        protected override void OnStartNavigation()
        {
            base.OnStartNavigation();
            // Without this reset, a run whose download fails would still expose the previous run's
            // file.
            this._informerFilePath = string.Empty;
            // Must happen before any page is handled, because both the search page's condition and
            // location resolution use this resolver.
            this.SyozaiResolver.SetSyozaiCtx(this.CurrentSeikyuuCtx.FudousanJikou.SyozaiCtx);
        }

        protected override void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
            // Pages that complete after the navigation has ended, or with no document, are
            // ignored.
            if (!this.InNavigation || this.CurrentWebDoc == null)
                return;
            ITJSCmd tjsCmd = null;
            try
            {
                MOJOTGSearchPage searchPage = this.CurrentWebDoc as MOJOTGSearchPage;
                if (searchPage != null)
                {
                    searchPage.Engine2013 = this;
                    searchPage.PumpMessage += new EventHandler(PumpMessage);
                    // The command is built inside the try so page errors end the navigation, but
                    // it is posted after the try, so failures while posting are not caught here.
                    tjsCmd = searchPage.GetCmd(TJSCmdType.MoveToSeikyuuJikouKakunin,
                        new FudousanNaviCondition(this.CurrentSeikyuuCtx.FudousanJikou, this.SyozaiResolver));
                }
                else if (this.CurrentWebDoc.WebDocType == TJSWebDocType.TJWdFudousanSyozaiSentaku
                    || this.CurrentWebDoc.WebDocType == TJSWebDocType.TJWdYamachiKouchibanSentaku)
                {
                    // No command is posted for location-choice pages.
                    ResolveSyozaiLinkPage();
                    return;
                }
            }
            catch (TJSNavigationException ee)
            {
                // A navigation exception keeps its own finish reason, while any other exception
                // below is reported as NavigationError.
                Log.Write(ee);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
                return;
            }
            catch (Exception e)
            {
                Log.Write(e);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(TJSNavigationFinishReason.NavigationError, e.Message));
                return;
            }
            if (tjsCmd != null)
                this.NavigatorControl.PostExecuteCmd(tjsCmd);
        }

        /// <summary>
        /// The page has downloaded the informer file: it is kept as DownloadedContentsFilePath and
        /// as the informer file handed to the host (which deletes the former), and the navigation
        /// ends. The caller deletes its own file afterwards.
        /// </summary>
        public void InformerDownloadCompleted(string file)
        {
            TJSNavigationFinishReason reason = TJSNavigationFinishReason.Success;
            string msg = string.Empty;
            try
            {
                // A bare file name gives an empty directory, so no directory is created for it.
                string dir = Path.GetDirectoryName(this.DownloadedContentsFilePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                File.Copy(file, this.DownloadedContentsFilePath, true);
                // The name has one-second resolution, so two downloads in the same second share
                // one temp file, and the second copy overwrites the first.
                string informer = Path.Combine(Path.GetTempPath(),
                    string.Format("informerf{0:yyyyMMddHHmmss}.tmp", DateTime.Now));
                File.Copy(file, informer, true);
                // Set only after both copies succeed; if the second copy fails, the first copy
                // stays but the path remains empty and the reason is SaveFail.
                this._informerFilePath = informer;
            }
            catch (Exception ee)
            {
                Log.Write(ee);
                reason = TJSNavigationFinishReason.SaveFail;
                msg = "ダウンロードエラー：" + ee.Message;
            }
            // Reached on success and on failure, so the navigation ends either way.
            OnTJSContentsDownloaded(reason, msg);
        }

        private void PumpMessage(object sender, EventArgs e)
        {
            // The cast throws if the control's browser is not a WebBrowser.
            WebBrowser browser = (WebBrowser)this.NavigatorControl.WebSiteBrowser;
            Application.DoEvents();
            // Has no timeout: it keeps processing messages until the browser is idle and its state
            // is Complete.
            while (browser.IsBusy || browser.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
        }

        private static readonly ILog Log = Logger.GetLog(typeof(MOJOPSNavigatorEngine2013));
    }
}
