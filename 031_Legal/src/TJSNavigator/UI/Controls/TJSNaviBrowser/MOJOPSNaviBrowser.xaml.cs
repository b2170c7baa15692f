/*
 * A WPF user control that wraps the NaviCtrl child and passes out that child's navigation engine,
 * so callers drive the registry site through Engine instead of reaching into the control.
 */
using System.Windows.Controls;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    /// <summary>
    /// 登記ネット（MOJOPS）のナビゲーションブラウザ
    /// </summary>
    public partial class MOJOPSNaviBrowser : UserControl
    {
        public MOJOPSNaviBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ナビゲーションエンジンを取得する。
        /// </summary>
        public IMOJOPSNavigatorEngine Engine
        {
            get
            {
                return NaviCtrl.Engine;
            }
        }
    }
}
