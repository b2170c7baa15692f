/*
 * Code-behind for the result window, which hosts a control named browser. The window opens topmost
 * and gives that up on its first activation, refuses to close while printing, and disposes the
 * browser once it has closed.
 */
using System.Windows;

namespace Legal.Tokinet.KobunshoValidate
{
    /// <summary>
    /// KobunshoValivatorDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class KobunshoValivatorDialog : Window
    {
        public KobunshoValivatorDialog()
        {
            InitializeComponent();
            // Brings the window to the front when shown; Window_Activated then clears Topmost so
            // other windows can cover it again.
            Topmost = true;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.browser.Print(true);
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            this.browser.Dispose();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(browser.Printing)
            {
                MessageBox.Show("印刷中です");
                // Cancelling here keeps the window and its browser alive until printing ends.
                e.Cancel = true;
            }
        }

        private void Window_Activated(object sender, System.EventArgs e)
        {
            Topmost = false;
        }
    }
}
