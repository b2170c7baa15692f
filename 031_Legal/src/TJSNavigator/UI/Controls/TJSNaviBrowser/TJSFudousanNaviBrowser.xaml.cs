/*
 * User control that wraps NaviCtrl. It installs SyozaiDialogSelector on the engine at
 * construction, so location choices go through dialogs, and it exposes that same engine.
 */
using System.Windows.Controls;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    /// <summary>
    /// 不動産情報のナビゲーションブラウザ
    /// </summary>
    public partial class TJSFudousanNaviBrowser : UserControl
    {
        public TJSFudousanNaviBrowser()
        {
            InitializeComponent();
            NaviCtrl.Engine.SetSyozaiSelector(new SyozaiDialogSelector());
        }

        /// <summary>
        /// ナビゲーションエンジンを取得する。
        /// </summary>
        public ITJSFudousanNavigatorEngine Engine
        {
            get
            {
                return NaviCtrl.Engine;
            }
        }
    }
}
