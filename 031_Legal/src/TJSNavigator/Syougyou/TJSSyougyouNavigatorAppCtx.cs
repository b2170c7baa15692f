/*
 * Supplies the commercial-registry main window lazily: the first read of MainWindow creates
 * SyougyouAppMainWindow and hands this context to its presenter, and later reads return the same
 * instance, so the presenter is set up exactly once.
 */
using System.Windows;

using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;
using JalsaLia.UI.Core.Util;

using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.DataModel;


using Legal.TJSNavigator.Syougyou.UI;



namespace Legal.TJSNavigator.Syougyou {
    /// <summary>
    /// 商業登記登記情報提供サービスナビゲーターアプリケーションコンテキストクラス。
    /// </summary>
    public class TJSSyougyouNavigatorAppCtx : TJSNavigatorAppCtx {

        private SyougyouAppMainWindow _appWin;

        /// <summary>
        /// アプリケーションウィンドウ。
        /// </summary>
        public override Window MainWindow {
            get {
                if (_appWin == null) {
                    _appWin = new SyougyouAppMainWindow();
                    _appWin.GetPresenter().SetAppCtx(this);
                }
                return _appWin;
            }
        }
    }
}
