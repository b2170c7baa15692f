/*
 * WPF dialog window whose Button_Click handler accepts and closes it, so the caller's ShowDialog
 * call returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// UserPasswordsDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UserPasswordsDialog : Window
    {
        public UserPasswordsDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Valid only on a window opened with ShowDialog; assigning it closes the window.
            this.DialogResult = true;
        }
    }
}
