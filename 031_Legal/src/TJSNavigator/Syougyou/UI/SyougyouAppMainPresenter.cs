/*
 * Drives the commercial-registry retrieval window in three steps that share _targetCtx. SetAppCtx
 * copies the session's commercial-registry requests into a fresh Results collection marked Waiting
 * and picks the first as the one to fetch, so it must run before OnInitUI. OnInitUI binds the
 * browser engine and starts navigation to that target. OnTJSNavigationFinished sets the target to
 * Success or Error, saves the downloaded contents, sets the session state to Success and saves it,
 * and closes the window only when the first result succeeded.
 */
using System;
using System.Linq;
using System.Windows;

using JalsaLia.Util.Logging;

using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.DataModel;

using Legal.TJSNavigator.UI;



namespace Legal.TJSNavigator.Syougyou.UI {
    /// <summary>
    /// AppMainウィンドウプレゼンタクラス。
    /// </summary>
    public class SyougyouAppMainPresenter : AppMainPresenterBase {

        #region 共通メニュー処理

        private static ILog Log = Logger.GetLog(typeof(Legal.TJSNavigator.Syougyou.UI.SyougyouAppMainPresenter));

        private TJSSeikyuuCtx _targetCtx;

        /// <summary>
        /// 区分の取得
        /// </summary>
        public override Int32 GetKubun() {
            return 3;
        }

        public void SetAppCtx(TJSSyougyouNavigatorAppCtx appCtx) {
            AppCtx = appCtx;

            TJSSeikyuuSession sesstion = AppCtx.SessionFolder.SeikyuuSession;

            if (sesstion != null) {
                // Results is rebuilt from scratch on each call, so earlier results are discarded
                // and requests of other service kinds are left out.
                sesstion.Results = new TJSSeikyuuCtxCollection();
                foreach (TJSSeikyuuCtx ctx in sesstion.Requests) {
                    if (ctx.ServiceKubun == TJSServiceKubun.Syougyou) {
                        TJSSeikyuuCtx tjsCtx = ctx.MakeClone();
                        tjsCtx.State = TJSSeikyuuCtxState.Waiting;
                        sesstion.Results.Add(tjsCtx);

                        //商業登記の取得処理を行うのはコレクションの最初の一つだけ（今回、複数取得NA）
                        if (this._targetCtx == null) {
                            this._targetCtx = tjsCtx;
                        }
                    }
                }
            }
            // Starts in FinishConfirm; OnInitUI moves to InNavigation only if a target was found,
            // so a session with no commercial-registry request never navigates.
            this.NaviStatus = NaviViewState.FinishConfirm;
        }

        public void OnInitUI(ITJSSyougyouNavigatorEngine engine) {
            base.InitEngine(engine);

            // 商業登記ページを開く
            if (this._targetCtx != null) {
                Engine.Navigate(this._targetCtx);
                this.NaviStatus = NaviViewState.InNavigation;
            }
        }

        protected override void OnTJSNavigationFinished(TJSNavigationFinishedEventArgs e) {

            try {
                if (e.Reason == TJSNavigationFinishReason.Success) {
                    this._targetCtx.State = TJSSeikyuuCtxState.Success;
                    try {
                        // Saving and deleting share one try, so a failed save skips the delete,
                        // leaving the downloaded file, and downgrades the target to Error while
                        // the confirm message is still shown.
                        SetResultContents(this._targetCtx.KeyInfoBag);
                        base.DeleteDownloadedContentsFile();
                    } catch (Exception ex) {
                        Log.Write(ex);
                        this._targetCtx.State = TJSSeikyuuCtxState.Error;

                        ShowErrorMsg("取得データの保存に失敗しました");
                    }
                    this.ConfirmNextMsgVisibility = System.Windows.Visibility.Visible;
                } else {
                    this._targetCtx.State = TJSSeikyuuCtxState.Error;
                    ShowErrorMsg(e);
                }
            } catch (Exception ignore) {
                // Any failure in recording the outcome is only logged, so the session is still
                // saved below.
                Log.Write(ignore);
            }

            try {
                AppCtx.SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.Success;
                AppCtx.SessionFolder.SaveSeikyuuSession();
            } catch (Exception ex) {
                Log.Write(ex);
                // 処理は継続して、メッセージだけ出す。
                ShowErrorMsg("セッション状態の保存に失敗しました");
            }

            this.NaviStatus = NaviViewState.FinishConfirm;
            try {
                // First() throws on an empty Results, which the empty catch swallows and leaves
                // the window open; it also stays open when the first result is not Success.
                if (AppCtx.SessionFolder.SeikyuuSession.Results.First().State == TJSSeikyuuCtxState.Success) {
                    CloseMainWindow();
                }
            } catch { }
        }

        #endregion
    }

}
