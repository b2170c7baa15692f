/*
 * Code-behind for a modal dialog: the OK button sets DialogResult to true, which closes the window
 * and makes ShowDialog return true.
 */
using System.Windows;

namespace Legal.Tokinet.WhatsNew
{
    /// <summary>
    /// RequestConfigDialog.xaml の相互作用ロジック (DataContext: RequestConfig)
    /// </summary>
    public partial class RequestConfigDialog : Window
    {
        public RequestConfigDialog()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
