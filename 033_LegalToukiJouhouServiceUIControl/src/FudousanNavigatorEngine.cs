/*
 * Acts as a state machine that runs on each completed page while navigation is active. DoAuto
 * checks the current page type together with four flags that OnStartNavigation clears, then either
 * picks one site command to post or ends navigation with a reason. Before confirmation it fills
 * the My Page search form; once the property is confirmed it submits the request; once submitted,
 * the next My Page load downloads the result and raises it as the contents event. Page event
 * handlers set flags and saved form data that the next DoAuto reads. If no command is chosen and
 * navigation was not ended, control falls back to GotoAutoLoginAndSeikyuuMainPage.
 */
using System;
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// Drives the real-estate request pages: fills the search form on My Page from the request,
    /// submits the confirmed property, and downloads the result from My Page.
    /// </summary>
    internal class FudousanNavigatorEngine : NavigatorEngineBase, ITJSFudousanNavigatorEngine
    {
        /// <summary>
        /// _kakutei is set once the property is confirmed on My Page, _seikyuuzumi once the request
        /// is submitted, _cancel stops all further automation, and _capacityover marks a resubmit
        /// after a capacity error.
        /// </summary>
        private bool _kakutei = false;
        private bool _seikyuuzumi = false;
        private bool _cancel = false;
        private bool _capacityover = false;

        public FudousanNavigatorEngine(ITJSNavigatorControl naviCtrl)
            : base(naviCtrl)
        {
        }

        protected override void OnStartNavigation()
        {
            base.OnStartNavigation();
            this._kakutei = false;
            this._seikyuuzumi = false;
            this._cancel = false;
            this._capacityover = false;
            // The resolver is pointed at this request's location before any page loads, so the
            // first DoAuto already finds it set.
            this.SyozaiResolver.SetSyozaiCtx(this.CurrentSeikyuuCtx.FudousanJikou.SyozaiCtx);
        }

        protected override void OnWebSiteDocCompleted(ITJSWebDoc previousDoc)
        {
            // Pages that finish loading outside an active navigation are left entirely to the
            // user.
            if (this.InNavigation)
            {
                DoAuto();
            }
        }

        private void DoAuto()
        {
            // Once _cancel is set, later page loads do nothing, not even the fallback at the end,
            // until OnStartNavigation clears it.
            if (this.CurrentWebDoc == null || this._cancel)
            {
                return;
            }
            this.CurrentWebDoc.ShowPasswordAlert();
            ITJSCmd tjsCmd = null;
            try
            {
                switch (this.CurrentWebDoc.WebDocType)
                {
                    case TJSWebDocType.TJWdMyPage:
                        var myPage = (ITJSWebDocMyPage)this.CurrentWebDoc;
                        myPage.PumpMessage += new EventHandler(PumpMessage);
                        // The branch order matters: a submitted request downloads even if _kakutei
                        // is still set, and _kakutei leads to a submit only while nothing has been
                        // submitted yet.
                        if (this._seikyuuzumi)
                        {
                            myPage.SelectTab(MyPageTabType.MyPage);
                            try
                            {
                                // The download uses the browser's current cookies and the form
                                // data saved at confirmation. A null result raises nothing, and
                                // the return skips the fallback in either case.
                                var args = myPage.Download(((WebBrowser)this.NavigatorControl.WebSiteBrowser).Document.Cookie, this._seikyuuKakuninFormData);
                                if (args != null)
                                {
                                    this.HandleTJSContentsDownloadedEvent(args);
                                }
                                return;
                            }
                            catch (TJSDownloadException ee)
                            {
                                if (ee.Reason == TJSDownloadExceptionReason.CapacityOver)
                                {
                                    // The flag lets a following request-item confirmation page
                                    // resubmit instead of stopping, and the saved form data is
                                    // submitted again now.
                                    this._capacityover = true;
                                    tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, this._seikyuuKakuninFormData);
                                }
                                else if (ee.Reason == TJSDownloadExceptionReason.Error)
                                {
                                    tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToError, this._seikyuuKakuninFormData);
                                }
                                else if (ee.Reason == TJSDownloadExceptionReason.Seikyuzumi)
                                {
                                    // A Seikyuzumi reason ends navigation as SaveFail; any other
                                    // unlisted reason ends it as NavigationError.
                                    throw new TJSNavigationException(ee.Message, TJSNavigationFinishReason.SaveFail);
                                }
                                else
                                {
                                    throw new TJSNavigationException(ee.Message, TJSNavigationFinishReason.NavigationError);
                                }
                            }
                        }
                        else if (this._kakutei)
                        {
                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, this._seikyuuKakuninFormData);
                        }
                        else
                        {
                            // Filling the form confirms the property (KakuteiBukkenn) when its
                            // location is found; otherwise the user picks it and confirms.
                            myPage.KakuteiBukkenn += new EventHandler(KakuteiBukkenn);
                            tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.MoveToSeikyuuJikouKakunin,
                                new FudousanNaviCondition(this.CurrentSeikyuuCtx.FudousanJikou, this.SyozaiResolver));
                            // Returning here skips the fallback and leaves the user on My Page to
                            // pick and confirm the property.
                            if (tjsCmd == null)
                                return;
                        }
                        break;
                    case TJSWebDocType.TJWdFudousanSyozaiSentaku:
                    case TJSWebDocType.TJWdYamachiKouchibanSentaku:
                        ResolveSyozaiLinkPage();
                        return;
                    case TJSWebDocType.TJWdFudousanSeikyuuKakunin:
                        var kakunin = (ITJSWebDocFudousanSeikyuuKakunin)this.CurrentWebDoc;
                        kakunin.PumpMessage += new EventHandler(PumpMessage);
                        // Form data already saved from My Page is kept; only when it is absent is
                        // it read from this page.
                        if (this._seikyuuKakuninFormData == null)
                        {
                            this.SetSeikyuuKakuninFormData(kakunin.GetKakuninFormData());
                        }
                        var startArgs = new TJSSeikyuuStartEventArgs();
                        this.OnTJSSeikyuuStart(startArgs);
                        // A listener of the start event can veto the request, and cancelling sets
                        // _cancel so that no later page continues the automation.
                        if (startArgs.Cancel)
                        {
                            this._cancel = true;
                            throw new TJSNavigationException("請求がキャンセルされました", TJSNavigationFinishReason.CancelSeikyuu);
                        }
                        object argument = null;
                        if (this.CurrentSeikyuuCtx.WithSyoukaiBangou)
                        {
                            // The argument is 1 only when WithSyoukaiBangou is set; otherwise it
                            // stays null.
                            argument = 1;
                        }
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, argument);
                        if (tjsCmd == null)
                        {
                            throw new TJSNavigationException("請求できない物件です", TJSNavigationFinishReason.SeikyuuError);
                        }
                        // This is set only after a command was obtained, so the next My Page load
                        // downloads instead of searching again.
                        this._seikyuuzumi = true;
                        break;
                    case TJSWebDocType.TJWdCapacityOver:
                        // On the capacity page the request counts as not submitted until
                        // KakuteiHojin, routed to KakuteiBukkenn, sets _seikyuuzumi again. The
                        // saved form data is submitted and then cleared, so the next confirmation
                        // page reads fresh data.
                        this._seikyuuzumi = false;
                        var capacityoverKakunin = (ITJSWebDocSyogyoSeikyuuKakunin)this.CurrentWebDoc;
                        capacityoverKakunin.KakuteiHojin += new EventHandler(KakuteiBukkenn);
                        capacityoverKakunin.PumpMessage += new EventHandler(PumpMessage);
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, this._seikyuuKakuninFormData);
                        this._seikyuuKakuninFormData = null;
                        this._capacityover = false;
                        break;
                    case TJSWebDocType.TJWdSeikyuujikouKakunin:
                        // This page is expected only right after a capacity error; if it is
                        // reached any other way, automation stops as out of service.
                        if (this._capacityover == false)
                        {
                            this._cancel = true;
                            throw new TJSNavigationException("処理を継続できません", TJSNavigationFinishReason.OutOfService);
                        }
                        this._capacityover = false;
                        tjsCmd = this.CurrentWebDoc.GetCmd(TJSCmdType.SubmitSeikyuu, null);
                        break;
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
                Log.Write(e);
            }
            if (tjsCmd != null)
            {
                this.NavigatorControl.PostExecuteCmd(tjsCmd);
            }
            else
            {
                this.GotoAutoLoginAndSeikyuuMainPage();
            }
        }

        /// <summary>
        /// Raised when the property is confirmed; keeps the data that the request and the
        /// download need.
        /// </summary>
        private void KakuteiBukkenn(object sender, EventArgs e)
        {
            // The sender's type tells the two cases apart: from My Page the property counts as
            // confirmed, and from the capacity page the request counts as submitted.
            var myPage = sender as ITJSWebDocMyPage;
            if (myPage != null)
            {
                this._seikyuuKakuninFormData = myPage.GetKakuteiData();
                this._kakutei = true;
                return;
            }
            var wd = sender as ITJSWebDocSyogyoSeikyuuKakunin;
            if (wd != null)
            {
                this._seikyuuKakuninFormData = wd.GetKakuteiData();
                this._seikyuuzumi = true;
            }
        }

        private void PumpMessage(object sender, EventArgs e)
        {
            var browser = ((WebBrowser)this.NavigatorControl.WebSiteBrowser);
            Application.DoEvents();
            // The loop spins the message loop until the browser is idle and fully loaded, so the
            // page code that raised the event sees a finished document; the caller is blocked for
            // as long as the load takes.
            while (browser.IsBusy || browser.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
        }

        private static readonly ILog Log = Logger.GetLog(typeof(FudousanNavigatorEngine));
    }
}
