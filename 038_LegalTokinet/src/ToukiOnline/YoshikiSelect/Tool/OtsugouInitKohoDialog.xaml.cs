/*
 * Code-behind for a modal window whose button closes it with a true result, with no input checks.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// OtsugouInitKohoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class OtsugouInitKohoDialog : Window
    {
        public OtsugouInitKohoDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends a ShowDialog call, which then returns true.
            DialogResult = true;
        }
    }
}
