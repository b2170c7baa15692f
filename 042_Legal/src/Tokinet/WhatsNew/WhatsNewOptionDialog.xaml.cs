/*
 * Code-behind for a modal options dialog: OK sets DialogResult to true, closing it, and ShowDialog
 * then returns true.
 */
using System.Windows;

namespace Legal.Tokinet.WhatsNew
{
    /// <summary>
    /// WhatsNewOptionDialog.xaml の相互作用ロジック (DataContext: WhatsNewOptionVM)
    /// </summary>
    public partial class WhatsNewOptionDialog : Window
    {
        public WhatsNewOptionDialog()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
