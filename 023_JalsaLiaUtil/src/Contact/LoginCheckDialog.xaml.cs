using System.Windows;
using JalsaLia.Model.UserAccount;

namespace JalsaLia.Util.Contact {
    /// <summary>
    /// ログインするアカウントの選択ダイアログ。DataContext は Init 済みの AccountManagerVM。
    /// </summary>
    public partial class LoginCheckDialog : Window {
        public LoginCheckDialog() {
            InitializeComponent();
        }

        /// <summary>
        /// ログインに成功したアカウント
        /// </summary>
        public IUserAccount SelectedAccount { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Reading IsSavePassword (through the check box binding) fills Password1 from the
            // cache; PasswordBox cannot be bound, so it is copied in here.
            var vm = this.DataContext as AccountManagerVM;
            if(vm != null) {
                this.passwordBox.Password = vm.Password1 ?? string.Empty;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            var vm = this.DataContext as AccountManagerVM;
            if(vm == null) {
                return;
            }
            if(string.IsNullOrEmpty(vm.Cache_ID)) {
                MessageBox.Show("IDを選択してください。");
                return;
            }
            vm.Password1 = this.passwordBox.Password;
            var account = vm.CheckLogon(vm.Cache_ID, vm.Password1);
            if(account == null) {
                MessageBox.Show("IDまたはパスワードが違います。");
                return;
            }
            // The selected ID and the save-password flag are kept for the next login; the cache
            // folder may be missing, and that only loses the cache.
            try {
                vm.SaveCacheObject();
            } catch(System.IO.IOException) {
            }
            this.SelectedAccount = account;
            this.DialogResult = true;
        }
    }
}
