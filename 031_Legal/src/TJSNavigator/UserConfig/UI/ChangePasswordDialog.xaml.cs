/*
 * Code-behind for the new-password dialog: the button checks the text in newpw with
 * ToukijouhouUserInfo.CheckPassword, shows the returned error and keeps the dialog open on
 * failure, and otherwise sets DialogResult to true, which closes a dialog opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;


using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.Util;
using Legal.G2Bridge.G2ENV;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// ChangePasswordDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangePasswordDialog : Window
    {
        
        public ChangePasswordDialog()
        {
            InitializeComponent();
        }

        private void Button_Click( object sender, RoutedEventArgs e)
        {
            string errMsg;
            if ( ToukijouhouUserInfo.CheckPassword( newpw.Text, out errMsg ) == false )
            {
                MessageBox.Show( errMsg );
                return;
            }
            DialogResult = true;
        }
    }
}
