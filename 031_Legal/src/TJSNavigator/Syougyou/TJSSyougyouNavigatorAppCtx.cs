using System.Windows;

using JalsaLia.Util.Logging;
using JalsaLia.Engine.App;
using JalsaLia.Util.IO;
using JalsaLia.UI.Core.Util;

using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.DataModel;
using LTKBUILib;

using Legal.MS.IE;
using Legal.MS.IE.Events;

using Legal.TJSNavigator.Fudousan.UI.Controls;
using Legal.TJSNavigator.Syougyou.UI;
using Legal.MS.IE.MsHtml;
using Legal.MS.MSHTML.Stubs;
using Legal.TokiFenrobexWrapLib.Webpnl.Shogyojohe;



namespace Legal.TJSNavigator.Syougyou {
    /// <summary>
    /// 商業登記登記情報提供サービスナビゲーターアプリケーションコンテキストクラス。
    /// </summary>
    public class TJSSyougyouNavigatorAppCtx : TJSNavigatorAppCtx {

        /// <summary>
        /// Created on first access and then reused, so the presenter is bound to this context only
        /// once.
        /// </summary>
        private SyougyouAppMainWindow _appWin;

        /// <summary>
        /// アプリケーションウィンドウ。
        /// </summary>
        public override Window MainWindow {
            get {
                // The presenter must get the context before the window is shown, because SetAppCtx
                // builds the result list that OnInitUI reads.
                if (_appWin == null) {
                    _appWin = new SyougyouAppMainWindow();
                    _appWin.GetPresenter().SetAppCtx(this);
                }
                return _appWin;
            }
        }
    }
}
