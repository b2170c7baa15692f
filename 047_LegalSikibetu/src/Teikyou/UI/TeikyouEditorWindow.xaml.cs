using System.Windows;
using System.Windows.Controls;
using Legal.Sikibetu.Teikyou.BizLogic.Teikyou;
using Legal.Sikibetu.Teikyou.UI.Main;
using Legal.Sikibetu.Teikyou.UI.ToukiControl;
using Legal.Sikibetu.Teikyou.Service;


namespace Legal.Sikibetu.Teikyou.UI {
    /// <summary>
    /// 編集ウィンドウ
    /// </summary>
    public partial class TeikyouEditorWindow : Window {
        /// <summary>
        /// Constructor only loads the XAML; this file wires no events for the window.
        /// </summary>
        public TeikyouEditorWindow() {
            InitializeComponent();
        }
    }
}
