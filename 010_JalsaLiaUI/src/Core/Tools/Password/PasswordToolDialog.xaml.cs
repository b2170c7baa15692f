/*
 * Either checks a password or sets a new one, as chosen by isEdit at construction. The checks are
 * done by PasswordTools.CheckAuth and CheckEdit, and the caller reads ResultPassword after
 * ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.UI.Core.Tools.Password {
    /// <summary>
    /// PasswordToolsが表示するパスワードの確認・変更ダイアログ
    /// </summary>
    public partial class PasswordToolDialog : Window {
        private readonly PasswordToolCtx _ctx;
        private readonly bool _isEdit;

        public PasswordToolDialog(PasswordToolCtx ctx, bool isEdit) {
            InitializeComponent();
            _ctx = ctx;
            _isEdit = isEdit;
            this.Title = ctx.Tilte;
            this.MessageText.Text = ctx.Message;
            // The current password is asked for only when editing one that is set.
            this.CurrentPanel.Visibility = isEdit && !string.IsNullOrEmpty(ctx.Password) ? Visibility.Visible : Visibility.Collapsed;
            this.ConfirmPanel.Visibility = isEdit ? Visibility.Visible : Visibility.Collapsed;
            if (isEdit) this.PasswordLabel.Text = "新しいパスワード";
            // The new and confirm entries switch to plain text boxes while the current-password
            // box stays masked; Read picks whichever pair is shown.
            if (ctx.IsShowPassword) {
                this.PasswordBox.Visibility = Visibility.Collapsed;
                this.PasswordText.Visibility = Visibility.Visible;
                this.ConfirmBox.Visibility = Visibility.Collapsed;
                this.ConfirmText.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// OKで閉じたときの結果のパスワード
        /// </summary>
        public string ResultPassword { get; private set; }

        private string Read(PasswordBox box, TextBox text) {
            return _ctx.IsShowPassword ? text.Text : box.Password;
        }

        private void OnOk(object sender, RoutedEventArgs e) {
            string message;
            string password = Read(this.PasswordBox, this.PasswordText);
            bool ok;
            if (_isEdit) {
                string result;
                ok = PasswordTools.CheckEdit(_ctx, this.CurrentBox.Password, password, Read(this.ConfirmBox, this.ConfirmText), out message, out result);
                // In edit mode the result is CheckEdit's out value rather than the typed text, and
                // it is set even when the check fails, so it counts only after a true
                // DialogResult.
                this.ResultPassword = result;
            } else {
                ok = PasswordTools.CheckAuth(_ctx, password, out message);
                this.ResultPassword = password;
            }
            // A failed check keeps the dialog open with the reason shown, so the user can retry.
            if (!ok) {
                this.ErrorText.Text = message;
                return;
            }
            this.DialogResult = true;
        }
    }
}
