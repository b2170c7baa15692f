/*
 * Modal editor for one account: the fields are bound in XAML, so the code only closes the dialog
 * with a true result on OK.
 */
using System.Windows;

namespace Legal.LCloud.UserAccount
{
    /// <summary>
    /// アカウント詳細の編集ダイアログ。DataContext は UserAccountVM。
    /// </summary>
    public partial class AccountEditDialog : Window
    {
        public AccountEditDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
