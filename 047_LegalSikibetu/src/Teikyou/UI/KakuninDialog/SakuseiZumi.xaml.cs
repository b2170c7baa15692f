/*
 * Code-behind for a UserControl that moves focus onward as soon as a TextBox wired to
 * TextBox_KeyUp holds three characters after a key release.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Legal.Sikibetu.Teikyou.DataModel;

namespace Legal.Sikibetu.Teikyou.UI.KakuninDialog {
    /// <summary>
    /// SakuseiZumi.xaml の相互作用ロジック
    /// </summary>
    public partial class SakuseiZumi : UserControl {
        public SakuseiZumi() {
            InitializeComponent();
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e) {

            TextBox textBox = sender as TextBox;
            if (textBox == null) {
                return;
            }

            if (textBox.Text.Length == 3) {
                // FocusNavigationDirection.Next follows the tab order, so the fields advance in
                // the order set in the XAML.
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
