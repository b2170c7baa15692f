/*
 * A dialog whose button sets DialogResult to true, which closes the window when it is shown
 * modally.
 */
using System.Windows;

namespace Legal.XDsigValidator.UI
{
    public partial class ExportAnkenListWindow : Window
    {
        public ExportAnkenListWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
