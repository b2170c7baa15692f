/*
 * Lets the user pick documents from a list; OK copies the current row and the whole selection into
 * the bound ShoruiSentakuCollectionVM and then closes with true.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool
{
    /// <summary>
    /// ShoruiSentakuDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ShoruiSentakuDialog : Window
    {
        public ShoruiSentakuDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ShoruiSentakuCollectionVM;
            if (vm != null)
            {
                // With any other DataContext nothing is copied, yet the dialog still closes with
                // true.
                vm.SelectedItem = this.shoruiView.SelectedItem as ShoruiSentakuVM;
                vm.SelectedItems = this.shoruiView.SelectedItems;
            }
            DialogResult = true;
        }
    }
}
