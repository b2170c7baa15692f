/*
 * Dialog window hosting a browser control. OK closes it with a true result, closing is refused
 * while the browser is printing, and the browser is disposed once the window has closed.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Legal.Tokinet.Anken.Nofu
{
    /// <summary>
    /// NofuDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class NofuDialog : Window
    {
        public NofuDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.browser.Dispose();
        }

        /// <summary>
        /// 印刷中は閉じません。
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.browser.Printing)
            {
                MessageBox.Show("印刷中です");
                e.Cancel = true;
            }
        }
    }
}
