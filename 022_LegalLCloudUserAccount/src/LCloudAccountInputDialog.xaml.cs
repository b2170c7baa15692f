using System.Windows;

namespace Legal.LCloud.UserAccount
{
    /// <summary>
    /// (File named LCloud* because 023 has a dialog of the same class name and file name; the
    /// generated files of two same-named XAML files collide.)
    /// アカウントのIDとパスワードの入力ダイアログ。DataContext は UserAccountVM で、
    /// OK で入力値を VM に渡して Validate が通れば閉じる。
    /// </summary>
    public partial class AccountInputDialog : Window
    {
        public AccountInputDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as UserAccountVM;
            if (vm == null)
            {
                return;
            }
            // PasswordBox cannot be bound, so the typed passwords are handed over here.
            vm.Password0 = this.password0Box.Password;
            vm.Password1 = this.password1Box.Password;
            vm.Password2 = this.password2Box.Password;
            // Validate shows its own message and the dialog stays open on failure.
            if (vm.Validate())
            {
                this.DialogResult = true;
            }
        }
    }
}
