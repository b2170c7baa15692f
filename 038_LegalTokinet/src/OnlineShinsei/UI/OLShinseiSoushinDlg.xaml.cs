/*
 * Code-behind for the send dialog where the user picks an applicant ID and enters its password,
 * with the view model taken from DataContext. A checkbox swaps between a masked PasswordBox and a
 * plain TextBox, and the value is copied across at each swap so the visible box holds it. Every
 * change in the masked box is also pushed into the plain box. On the first activation it asks the
 * view model whether exported cases exist and, if any do, warns the user to check them before
 * sending.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Tokinet.OnlineShinsei.UI {

    /// <summary>
    /// 申請者ＩＤ選択→送信画面
    /// </summary>
    public partial class OLShinseiSoushinDlg : Window {

        /// <summary>
        /// Set by the first combo focus. After that the handler does nothing, whichever combo box
        /// raises it.
        /// </summary>
        private bool _SetIsInputMethodSuspended = false;
        /// <summary>
        /// Activated fires each time the window regains focus. This flag limits the exported-case
        /// warning to the first activation.
        /// </summary>
        private bool doOnce = false;

        /// <summary>コンストラクタ</summary>
        public OLShinseiSoushinDlg() {
            InitializeComponent();
        }

        private void chk_Click(object sender, RoutedEventArgs e) {
            CheckBox cb = sender as CheckBox;
            if (null != cb) {
                // IsChecked is bool?, so a null (indeterminate) state is treated as unchecked and
                // shows the masked box.
                if (cb.IsChecked != null && cb.IsChecked.Value) {
                    // The value is copied before the visibility swap so the box being revealed
                    // already shows the current text.
                    pwdTxt.Text = pwd.Password;
                    pwd.Visibility = Visibility.Collapsed;
                    pwdTxt.Visibility = Visibility.Visible;
                } else {
                    // Edits made in the plain box are carried back into the masked box when it is
                    // shown again.
                    pwd.Password = pwdTxt.Text;
                    pwd.Visibility = Visibility.Visible;
                    pwdTxt.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The masked box cannot be bound, so each change is copied into the plain box, whose binding
        /// hands it to SoushinsyaPW.
        /// </summary>
        private void pwd_PasswordChanged(object sender, RoutedEventArgs e) {
            pwdTxt.Text = pwd.Password;
        }

        private void cmb_GotFocus(object sender, RoutedEventArgs e) {
            if (!_SetIsInputMethodSuspended) {
                _SetIsInputMethodSuspended = true;
                ComboBox cmb = sender as ComboBox;
                if (null != cmb) {
                    // The editable ComboBox's text box lives inside its template, so the helper
                    // searches the combo's children for it.
                    TextBox tb = JalsaLia.UI.Core.Util.WPFUIUtil.GetChildDependencyObject<TextBox>(cmb);
                    if (null != tb) {
                        // Suspending the input method on that text box means typing into the combo
                        // skips IME composition.
                        InputMethod.SetIsInputMethodSuspended(tb, true);
                    }
                }
            }
        }

        private void Window_Activated(object sender, EventArgs e) {
            if (!doOnce) {
                doOnce = true;

                // If DataContext is not this view model type, no exported-case check is made.
                OLShinseiSoushinVM vm = this.DataContext as OLShinseiSoushinVM;

                //外部出力している送信案件があれば、送信可否を確認する
                if (null != vm && vm.ExistExportAnken()) {
                    MessageBox.Show(
                        "外部出力している案件があります。" + Environment.NewLine
                        + "送信前に該当案件を送信してよいか確認をしてください。" + Environment.NewLine
                        + "外部出力している案件は、案件一覧上の「状態」欄で \"(出)\" と表示されています。"
                        , "外部出力案件の存在", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }
    }
}
