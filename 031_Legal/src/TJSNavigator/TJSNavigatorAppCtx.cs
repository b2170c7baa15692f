/*
 * Base application context for the navigator: a subclass supplies the main window, and callers use
 * the instance to hold the current request session folder, the RunFenrobexNavi flag and the launch
 * mode.
 */
using System.Windows;

using JalsaLia.UI.Core;
using Legal.ToukiJouhouService;
using Legal.ToukiJouhouService.DataModel;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel;
using System.Windows.Threading;
using JalsaLia.Util;
using JalsaLia.UI.Core.Util;


namespace Legal.TJSNavigator
{
    /// <summary>
    /// TJSNavigator で利用するアプリケーションコンテキストの実装。
    /// 参照系ナビゲーターの起動モードを含めて統合してます。
    /// </summary>
    public abstract class TJSNavigatorAppCtx
    {
        private TJSNaviAppMode _appMode;

        /// <summary>
        /// Each subclass decides how the window is created; TJSSettingAppCtx builds it lazily on
        /// first read.
        /// </summary>
        public abstract System.Windows.Window MainWindow { get; }

       
        public ToukiJouhouService.DataModel.TJSSeikyuuSessionFolder SessionFolder
        {
            get;
            set;
        }

        public bool RunFenrobexNavi
        {
            get;
            set;
        }

        public TJSNaviAppMode AppMode
        {
            get
            {
                return _appMode;
            }
            set
            {
                _appMode = value;
            }
        }
    }
}
