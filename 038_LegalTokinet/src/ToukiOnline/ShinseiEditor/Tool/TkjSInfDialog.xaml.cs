/*
 * Shows entries to choose from; OK copies the current row and the whole selection into the bound
 * TkjSInfCollectionVM and closes with true, but with any other DataContext the dialog stays open.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// TkjSInfDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TkjSInfDialog : Window
    {
        public TkjSInfDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as TkjSInfCollectionVM;
            if (vm != null)
            {
                vm.SelectedItem = this.infView.SelectedItem as TkjSInfVM;
                vm.SelectedItems = this.infView.SelectedItems;
                DialogResult = true;
            }
        }
    }
}
