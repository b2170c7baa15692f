/*
 * Code-behind for the editor window; the constructor loads its XAML layout and this part defines
 * nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using Legal.Sikibetu.Teikyou.UI.Main;
using Legal.Sikibetu.Teikyou.UI.ToukiControl;


namespace Legal.Sikibetu.Teikyou.UI {
    /// <summary>
    /// 編集ウィンドウ
    /// </summary>
    public partial class TeikyouEditorWindow : Window {
        public TeikyouEditorWindow() {
            InitializeComponent();
        }
    }
}
