/*
 * Shows entries to choose from; OK copies the current row and the whole selection into the bound
 * TkjFInfCollectionVM and closes with true, but with any other DataContext the dialog stays open.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// TkjFInfDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TkjFInfDialog : Window
    {
        public TkjFInfDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as TkjFInfCollectionVM;
            if (vm != null)
            {
                vm.SelectedItem = this.infView.SelectedItem as TkjFInfVM;
                vm.SelectedItems = this.infView.SelectedItems;
                DialogResult = true;
            }
        }
    }
}
