/*
 * Code-behind for a date input window; its constructor only builds the layout declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl {
    /// <summary>
    /// 日付入力ダイアログ
    /// </summary>
    public partial class HidukeInputDialog : Window {
        public HidukeInputDialog() {
            InitializeComponent();
        }
    }
}
