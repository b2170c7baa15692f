/*
 * Lazily builds the real-estate navigator's main window on the first read of MainWindow, connects
 * this context to the window's presenter, and returns that same window on every later read.
 */
using System.Windows;
using Legal.TJSNavigator.UI;

namespace Legal.TJSNavigator.Fudousan
{
    /// <summary>
    /// 不動産情報 アプリケーションコンテキスト
    /// </summary>
    public class TJSFudousanNavigatorAppCtx : TJSNavigatorAppCtx
    {
        /// <summary>
        /// メインウィンドウ
        /// </summary>
        public override System.Windows.Window MainWindow
        {
            get
            {
                if (_appWin == null) 
                {
                    _appWin = new UI.FudousanAppMainWindow();

                    // _appWin is already assigned at this point, so when SetAppCtx reads
                    // AppCtx.MainWindow it gets this window back instead of building a second one.
                    _appWin.GetPresenter().SetAppCtx(this);
                }
                return _appWin;
            }
        }
        #region private
        private UI.FudousanAppMainWindow _appWin = null;
        #endregion
    }
}
