/*
 * Code-behind for a window whose OK and Cancel handlers set DialogResult to true or false. This
 * closes the window and makes ShowDialog return that value.
 */
using System.Windows;

namespace Legal.Tokinet.Anken.HtmlPrint
{
    /// <summary>
    /// IkkatuPrintDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class IkkatuPrintDialog : Window
    {
        public IkkatuPrintDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
