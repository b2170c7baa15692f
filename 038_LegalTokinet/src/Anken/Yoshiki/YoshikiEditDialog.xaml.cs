/*
 * Code-behind for a WPF window holding only a constructor and a click handler that accepts the
 * dialog.
 */
using System.Windows;

namespace Legal.Tokinet.Anken.Yoshiki
{
    /// <summary>
    /// YoshikiEditDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class YoshikiEditDialog : Window
    {
        public YoshikiEditDialog()
        {
            InitializeComponent();
        }

        void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Without this assignment, the click would leave a modally shown window open instead
            // of returning true from ShowDialog.
            this.DialogResult = true;
        }
    }
}
