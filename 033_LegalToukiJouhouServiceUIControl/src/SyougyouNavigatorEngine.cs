/*
 * Automates a request flow page by page. Each page completed during a navigation is matched by
 * type in DoAuto, which either acts on the page directly or posts one command, and falls back to
 * GotoAutoLoginAndSeikyuuMainPage when no command results. Three flags carry state between pages:
 * _seikyuuzumi, set when a confirmation page reports settled data through KakuteiHojin, switches
 * the my page from tab selection to downloading; _capacityover routes a capacity error back into
 * resubmission; _cancel stops all further automation once a fatal page is seen. PumpMessage,
 * attached to page objects, waits for the browser to finish loading.
 */
using System;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using Legal.ToukiJouhouService.DataModel;
using JalsaLia.Util.Logging;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    internal class SyougyouNavigatorEngine : NavigatorEngineBase, ITJSSyougyouNavigatorEngine
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="naviCtrl"></param>
        public SyougyouNavigatorEngine(ITJSNavigatorControl naviCtrl)
            : base(naviCtrl)
        {
        }

        protected override void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
            if (this.InNavigation)
            {
                DoAuto();
            }
        }

        /// <summary>
        /// Set by KakuteiHojin once settled data has been captured, and cleared again when the
        /// capacity page resubmits.
        /// </summary>
        private bool _seikyuuzumi = false;
        /// <summary>
        /// Once true, DoAuto returns immediately for every later page, so the engine stays stopped
        /// after a logout, an unknown page or an unexpected confirmation page.
        /// </summary>
        private bool _cancel = false;
        /// <summary>
        /// Set when a download reports CapacityOver; it lets the next TJWdSeikyuujikouKakunin page
        /// be submitted instead of ending the navigation, and it is cleared when either that page
        /// or the capacity page is handled.
        /// </summary>
        private bool _capacityover = false;

        private void DoAuto()
        {
            if (this.CurrentWebDoc == null)
            {
                return;
            }
            if (_cancel == true)
            {
                return;
            }
            // Runs for every page before its type is examined, including pages that end the
            // navigation.
            this.CurrentWebDoc.ShowPasswordAlert();
            ITJSCmd tjsCmd = null;
            try
            {
                switch (this.CurrentWebDoc.WebDocType)
                {
                    case TJSWebDocType.TJWdMyPage:
                        var myPage = (ITJSWebDocMyPage)this.CurrentWebDoc;
                        // Handlers are attached each time the page completes, so the page object
                        // can call back while it waits for the browser.
                        myPage.PumpMessage += new EventHandler(PumpMessage);
                        switch (this.CurrentSeikyuuCtx.ServiceKubun)
                        {
                            case TJSServiceKubun.Syougyou:
                                
                                // Before any settled data exists, the ShogyoHojin tab is selected
                                // and tjsCmd stays null, which leads to
                                // GotoAutoLoginAndSeikyuuMainPage. After KakuteiHojin, the MyPage
                                // tab is selected and the download uses the browser cookie and the
                                // stored form data.
                                if (this._seikyuuzumi == true)
                                {
                                    myPage.SelectTab(MyPageTabType.MyPage);
                                    try
                                    {
                                        var args = myPage.Download(((WebBrowser)this.NavigatorControl.WebSiteBrowser).Document.Cookie, this._seikyuuKakuninFormData);
                                        if (args != null)
                                        {
                                            this.HandleTJSContentsDownloadedEvent(args);
                                        }
                                        // Returns without posting a command or falling back,
                                        // whether or not Download produced contents.
                                        return;
                                    }catch(TJSDownloadException ee)
                                    {
                                        // Each download failure maps to a next step: CapacityOver
                                        // resubmits the stored data and sets _capacityover, Error
                                        // moves to the error page, Seikyuzumi ends with SaveFail,
                                        // and any other reason ends with NavigationError.
                                        if(ee.Reason == TJSDownloadExceptionReason.CapacityOver)
                                        {
                                            this._capacityover = true;
                                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, this._seikyuuKakuninFormData);
                                        }else if( ee.Reason == TJSDownloadExceptionReason.Error)
                                        {
                                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToError, this._seikyuuKakuninFormData);
                                        }else if(ee.Reason == TJSDownloadExceptionReason.Seikyuzumi){
                                            throw new TJSNavigationException(ee.Message, TJSNavigationFinishReason.SaveFail);
                                        }
                                        else
                                        {
                                            throw new TJSNavigationException(ee.Message, TJSNavigationFinishReason.NavigationError);
                                        }
                                    }
                                }
                                else
                                {
                                    myPage.SelectTab(MyPageTabType.ShogyoHojin);
                                }
                                break;
                        }
                        break;
                    case TJSWebDocType.TJWdSyogyoSeikyuuKakunin:
                        var kakunin = (ITJSWebDocSyogyoSeikyuuKakunin)this.CurrentWebDoc;
                        kakunin.KakuteiHojin += new EventHandler(KakuteiHojin);
                        kakunin.PumpMessage += new EventHandler(PumpMessage);
                        object argument = null;
                        // The submit argument is the boxed integer 1 when WithSyoukaiBangou is
                        // true, otherwise null.
                        if (this.CurrentSeikyuuCtx.WithSyoukaiBangou == true)
                        {
                            argument = 1;
                        }
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, argument);
                        break;
                    case TJSWebDocType.TJWdCapacityOver:
                        // Resubmits the stored data, then clears it and both flags, so a later my
                        // page visit goes back to tab selection instead of downloading.
                        this._seikyuuzumi = false;
                        var capacityoverKakunin = (ITJSWebDocSyogyoSeikyuuKakunin)this.CurrentWebDoc;
                        capacityoverKakunin.KakuteiHojin += new EventHandler(KakuteiHojin);
                        capacityoverKakunin.PumpMessage += new EventHandler(PumpMessage);
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, this._seikyuuKakuninFormData);
                        this._seikyuuKakuninFormData = null;
                        this._capacityover = false;
                        break;
                    case TJSWebDocType.TJWdSeikyuujikouKakunin:
                        // This page is expected only after a capacity error; reaching it otherwise
                        // stops the engine and ends the navigation as OutOfService.
                        if (this._capacityover == false)
                        {
                            this._cancel = true;
                            throw new TJSNavigationException("処理を継続できません", TJSNavigationFinishReason.OutOfService);
                        }
                        else
                        {
                            this._capacityover = false;
                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, null);
                            break;
                        }
                    case TJSWebDocType.TJWdUserConfig:
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToMyPage, null);
                        break;
                    case TJSWebDocType.TJWdLogout:
                        this._cancel = true;
                        throw new TJSNavigationException("ログアウトされました", TJSNavigationFinishReason.OutOfService);
                    case TJSWebDocType.Unknown:
                        this._cancel = true;
                        throw new TJSNavigationException("処理を継続できません", TJSNavigationFinishReason.OutOfService);
                }
            }
            catch (TJSNavigationException ee)
            {
                Log.Write(ee);
                this.FinishNavigation(new TJSNavigationFinishedEventArgs(ee.Reason, ee.Message));
                return;
            }
            catch (Exception e)
            {
                // Other exceptions are only logged; with tjsCmd still null, the flow falls through
                // to GotoAutoLoginAndSeikyuuMainPage instead of finishing.
                Log.Write(e);
            }
            if (tjsCmd != null)
            {
                this.NavigatorControl.PostExecuteCmd(tjsCmd);
            }
            else
            {
                // Reached for page types with no case, for the ShogyoHojin tab path, and after a
                // logged unexpected exception.
                this.GotoAutoLoginAndSeikyuuMainPage();
            }
        }

        /// <summary>
        /// Only senders of type ITJSWebDocSyogyoSeikyuuKakunin are accepted; their settled data
        /// becomes the form data used for the download and for resubmissions.
        /// </summary>
        private void KakuteiHojin(object sender, EventArgs e)
        {
            var wd = sender as ITJSWebDocSyogyoSeikyuuKakunin;
            if (wd != null)
            {
                this._seikyuuKakuninFormData = wd.GetKakuteiData();
                this._seikyuuzumi = true;
            }
        }

        /// <summary>
        /// Blocks the calling code while the UI thread keeps processing its messages: one DoEvents
        /// pass, then more until the browser is idle and its ReadyState is Complete, so the page
        /// object raising the event can continue on a loaded document.
        /// </summary>
        private void PumpMessage(object sender, EventArgs e)
        {
            var browser = ((WebBrowser)this.NavigatorControl.WebSiteBrowser);
            Application.DoEvents();
            while (browser.IsBusy || browser.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
        }

        private static readonly ILog Log = Logger.GetLog(typeof(SyougyouNavigatorEngine));
    }
}
