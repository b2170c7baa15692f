using System.Windows;

using JalsaLia.UI.Core;
using Legal.ToukiJouhouInfo;
using Legal.ToukiJouhouInfo.JouhouCtrl;
using Legal.ToukiJouhouService;
using Legal.Criteria;
using Legal.ToukiJouhouService.UI.Dialogs;
using Legal.ToukiJouhouService.UI.Dialogs.Outer;
using Legal.ToukiJouhouService.DataModel;
using LTKBCore;
using Legal.TJSNavigator.Dialogs;
using Legal.G2Bridge.G2ENV;
using LTKB.Enum;
using LTKBCore.Common;
using LTKB;
using Legal.G2Bridge.Tokinet.DataModel;
using LMOJ;
using LMOJ.References;
using ECommonLib.Core;
using LTKB.Interfaces;
using Legal.ToukiJouhouService.UI.Dialogs.Inner;
using Legal.TJSNavigator.DataModel;
using LMSIE;
using Legal.G2Bridge.Network;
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
        /// Each application supplies its own main window. TJSSettingAppCtx creates it on first
        /// access.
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

        /// <summary>
        /// Plain field-backed property with no change notification. Anything bound to AppMode is
        /// not refreshed when it is set.
        /// </summary>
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
