/*
 * Code-behind for the password-changed notice: OnOK sets DialogResult to true, which closes the
 * dialog when it was opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// ChangedPasswordDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangedPasswordDialog : Window
    {
        public ChangedPasswordDialog()
        {
            InitializeComponent();
        }

        private void OnOK( object sender, RoutedEventArgs e )
        {
            this.DialogResult = true;
        }
    }
}
