/*
 * Hosts the account list; apart from loading its XAML it has no code, so all behaviour lives in
 * the bound view model.
 */
using System.Windows;

namespace Legal.LCloud.UserAccount
{
    /// <summary>
    /// クラウド利用者設定（アカウント一覧）の画面。DataContext は AccountManagerVM。
    /// </summary>
    public partial class AccountManagerWindow : Window
    {
        public AccountManagerWindow()
        {
            InitializeComponent();
        }
    }
}
