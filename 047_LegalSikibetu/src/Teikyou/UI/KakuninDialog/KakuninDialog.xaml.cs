/*
 * Code-behind for a Window whose only logic moves keyboard focus forward: after a key is released
 * in a TextBox wired to TextBox_KeyUp, focus moves to the next control once that box holds exactly
 * three characters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Legal.Sikibetu.Teikyou.DataModel;
using Legal.Security.Crypto;

namespace Legal.Sikibetu.Teikyou.UI.KakuninDialog {
    /// <summary>
    /// 照会ダイアログ、一部はこっちから直接状態を制御している
    /// </summary>
    public partial class KakuninDialog : Window {
        public KakuninDialog() {
            InitializeComponent();
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e) {

            TextBox textBox = sender as TextBox;
            if (textBox == null) {
                return;
            }

            // Only a length of exactly 3 triggers the move, so a longer text leaves focus where it
            // is.
            if (textBox.Text.Length == 3) {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
