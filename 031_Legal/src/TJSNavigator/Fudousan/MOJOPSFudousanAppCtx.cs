/*
 * Gives the Fudousan navigator its main window and the one request context it handles, taken from
 * the session folder. SeikyuuCtx must be read before SetInformerPath for the path to reach the
 * result. SetInformerPath then marks the result and the session WellDone and saves the session.
 */
using System.Windows;
using JalsaLia.UI.Core.Util;
using Legal.TJSNavigator.Fudousan.UI;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.Fudousan
{
    /// <summary>
    /// MOJOPSNavi不動産のアプリケーションコンテキストです
    /// </summary>
    public class MOJOPSFudousanAppCtx : MOJOPSRunnerAppCtxBase
    {
        MOJOPSNaviWindow _appWin;
        TJSSeikyuuCtx _resCtx;
        /// <summary>
        /// メインウインドウを返します
        /// </summary>
        public override Window MainWindow
        {
            get
            {
                if(_appWin==null)
                {
                    // The window is created once per context, and its presenter is handed this
                    // context.
                    _appWin = new MOJOPSNaviWindow();
                    _appWin.GetPresenter().SetAppCtx(this);
                }
                return _appWin;
            }
        }
        /// <summary>
        /// 登記情報提供サービスInformerのパスを設定します。
        /// </summary>
        /// <param name="path"></param>
        public override void SetInformerPath(string path)
        {
            // Before SeikyuuCtx has been read there is no result, so only the session state below
            // is set.
            if (_resCtx != null)
            {
                if (_resCtx.KeyInfoBag != null)
                { _resCtx.KeyInfoBag.InformerFPath = path; }
                _resCtx.State = TJSSeikyuuCtxState.WellDone;
            }
            SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.WellDone;
            SessionFolder.SaveSeikyuuSession();
        }

        /// <summary>
        /// 不動産での処理すべき請求コンテキストを返します
        /// </summary>
        public override TJSSeikyuuCtx SeikyuuCtx
        {
            get
            {
                if(_resCtx==null)
                {
                    TJSSeikyuuSession sSession = SessionFolder.SeikyuuSession;
                    if (sSession != null)
                    {
                        // Results is rebuilt on first access, which drops any results already in
                        // the session.
                        sSession.Results = new TJSSeikyuuCtxCollection();
                        foreach (TJSSeikyuuCtx item in sSession.Requests)
                        {
                            if (item.ServiceKubun == TJSServiceKubun.Fudousan && item.FudousanJikou != null)
                            {
                                // Only the first matching request is cloned. It starts as Error
                                // and stays so unless SetInformerPath runs.
                                _resCtx = item.MakeClone();
                                _resCtx.State = TJSSeikyuuCtxState.Error;
                                sSession.Results.Add(_resCtx);
                                break;
                            }
                        }
                    }
                    if (_resCtx == null)
                    {
                        // Without a session or a matching request, this returns an empty context
                        // that is in no result collection.
                        _resCtx = new TJSSeikyuuCtx();
                    }
                }
                return _resCtx;
            }
        }
    }//class
}
