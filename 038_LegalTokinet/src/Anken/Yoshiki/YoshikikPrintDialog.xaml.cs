/*
 * Dialog that previews forms in a browser and runs the collection's print command. OK prints when
 * the DataContext is a YoshikiCollectionVM whose command can run, then closes with true. Closing
 * is refused while the browser is printing, and the browser is disposed once the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Legal.UI.Controls;

namespace Legal.Tokinet.Anken.Yoshiki
{
    /// <summary>
    /// YoshikiPrintDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class YoshikiPrintDialog : Window
    {
        public YoshikiPrintDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            YoshikiCollectionVM vm = this.DataContext as YoshikiCollectionVM;
            if (vm != null && vm.PrintCmd.CanExecute(null))
            { vm.PrintCmd.Execute(null); }

            // Setting DialogResult closes the window, and it is set to true even if the print
            // command did not run.
            DialogResult = true;
        }
        private void Window_Closed(object sender, EventArgs e)
        { this.browser.Dispose(); }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancels any close, including Cancel and the title-bar button, until the browser's
            // printing has finished.
            if (browser.Printing)
            {
                System.Windows.MessageBox.Show("印刷中です");
                e.Cancel = true;
            }
        }
    }
}
