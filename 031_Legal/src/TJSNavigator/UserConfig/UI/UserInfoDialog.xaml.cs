/*
 * Modal dialog whose button click sets DialogResult to true, which closes the window and makes
 * ShowDialog return true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// UserInfoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class UserInfoDialog : Window
    {
        public UserInfoDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
