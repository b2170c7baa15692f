/*
 * Code-behind for a WPF window whose click handler closes it with a true dialog result.
 */
using System.Windows;

namespace Legal.Tokinet.Anken.Oshirase
{
    /// <summary>
    /// OshiraseDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class OshiraseDialog : Window
    {
        public OshiraseDialog()
        {
            InitializeComponent();
        }

        void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting this closes it and makes ShowDialog
            // return true.
            this.DialogResult = true;
        }
    }
}
