/*
 * A WPF user control that wraps the NaviCtrl child and passes out that child's commercial and
 * corporate navigation engine, so callers work through Engine instead of reaching into the
 * control.
 */
using System.Windows.Controls;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;

namespace Legal.TJSNavigator.UI.Controls.TJSNaviBrowser
{
    /// <summary>
    /// 商業・法人登記情報のナビゲーションブラウザ
    /// </summary>
    public partial class TJSSyougyouNaviBrowser : UserControl
    {
        public TJSSyougyouNaviBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ナビゲーションエンジンを取得する。
        /// </summary>
        public ITJSSyougyouNavigatorEngine Engine
        {
            get
            {
                return NaviCtrl.Engine;
            }
        }
    }
}
