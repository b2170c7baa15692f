/*
 * Code-behind for an input window that loads its XAML layout and, once loaded, puts keyboard focus
 * in the inputbox element.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.ToukiControl {
    /// <summary>
    /// KenrisyaInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class KenrisyaInputDialog : Window {
        public KenrisyaInputDialog() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            this.inputbox.Focus();
        }
    }
}
