using System.Windows;

namespace JalsaLia.Util.Contact {
    /// <summary>
    /// お客様番号(ID)とパスワードの入力ダイアログ。DataContext は AccountManagerVM で、
    /// OK で VM の OwnerAction (保存またはログイン認証) を実行する。
    /// </summary>
    public partial class OwnerCtxInputDialog : Window {
        public OwnerCtxInputDialog() {
            InitializeComponent();
        }

        private AccountManagerVM VM {
            get {
                return this.DataContext as AccountManagerVM;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // PasswordBox cannot be bound, so the stored password is copied in once.
            if(this.VM != null) {
                this.passwordBox.Password = this.VM.OwnerPassword ?? string.Empty;
            }
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e) {
            if(this.VM != null) {
                this.VM.OwnerPassword = this.passwordBox.Password;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            // The dialog stays open when the save or the login check fails.
            if(this.VM != null && this.VM.DoOwnerAuthAction()) {
                this.DialogResult = true;
            }
        }
    }
}
