/*
 * Dialog for an applicant's login name, password, name and name kana. It closes with a true result
 * only once all four fields have text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
    /// <summary>
    /// ShinseishaEditWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ShinseishaEditWindow : Window
    {
        public ShinseishaEditWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fields are checked in screen order and only the first empty one's message is shown.
        /// Setting DialogResult to true closes the window and makes ShowDialog return true.
        /// </summary>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(LoginName.Text))
            {
                ErrMsg.Text = "LoginNameを入力してください";
            }
            else if (string.IsNullOrEmpty(UserPwd.Text))
            {
                ErrMsg.Text = "パスワードを入力してください";
            }
            else if (string.IsNullOrEmpty(Shimei.Text))
            {
                ErrMsg.Text = "氏名を入力してください";
            }
            else if (string.IsNullOrEmpty(Kana.Text))
            {
                ErrMsg.Text = "氏名カナを入力してください";
            }
            else
            {
                this.DialogResult = true;
            }
        }
    }
}
