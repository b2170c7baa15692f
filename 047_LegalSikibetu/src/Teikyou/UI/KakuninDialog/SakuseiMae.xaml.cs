/*
 * Code-behind for a UserControl that moves keyboard focus to the next control once a TextBox wired
 * to TextBox_KeyUp reaches three characters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Legal.Sikibetu.Teikyou.UI.KakuninDialog {
    /// <summary>
    /// SakuseiMae.xaml の相互作用ロジック
    /// </summary>
    public partial class SakuseiMae : UserControl {
        public SakuseiMae() {
            InitializeComponent();
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e) {

            TextBox textBox = sender as TextBox;
            // A sender that is not a TextBox gives null here and is ignored.
            if (textBox == null) {
                return;
            }

            if (textBox.Text.Length == 3) {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
