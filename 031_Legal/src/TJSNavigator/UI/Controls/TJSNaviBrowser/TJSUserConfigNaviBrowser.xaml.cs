/*
 * Code-behind for a user control that hosts the NaviCtrl element from its XAML and exposes that
 * element's user-config navigator engine as its own Engine.
 */
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Legal.TJSNavigator;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    /// <summary>
    /// TJSUserConfigNaviBrowser.xaml の相互作用ロジック
    /// </summary>
    public partial class TJSUserConfigNaviBrowser : System.Windows.Controls.UserControl
    {
        public TJSUserConfigNaviBrowser()
        {
            InitializeComponent();
        }
        

        /// <summary>
        /// Valid once InitializeComponent has created NaviCtrl; nothing is cached here.
        /// </summary>
        public ToukiJouhouService.UI.Controls.TJSNavigator.ITJSUserConfigNavigatorEngine Engine
        {
            get
            {
                return NaviCtrl.Engine;
            }
        }
    }
}
