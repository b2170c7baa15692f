/*
 * Code-behind for a window hosting a browser control. OK sets DialogResult to true, and a menu
 * item starts printing. Closing is refused while the browser reports Printing, and the browser is
 * disposed once the window has closed.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace Legal.Tokinet.Anken.Juryo
{
    /// <summary>
    /// JuryoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class JuryoDialog : Window
    {
        public JuryoDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // EVENT
        //
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.browser.Print(true);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.browser.Dispose();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling here keeps the window, and the browser that Window_Closed disposes, alive
            // until printing ends.
            if (this.browser.Printing)
            {
                MessageBox.Show("印刷中です");
                e.Cancel = true;
                return;
            }
        }
    }
}
