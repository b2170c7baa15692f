/*
 * Dialog for choosing identification entries from a list. Confirming copies the list view's
 * selection into the bound SikibetuCollectionVM and closes with a true result; cancelling closes
 * with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BoxSikibetu
{
    /// <summary>
    /// SikibetuSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SikibetuSelectDialog : Window
    {
        public SikibetuSelectDialog()
        {
            InitializeComponent();
        }

        private void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a SikibetuCollectionVM, no selection is stored, but the
            // dialog still closes with true.
            var vm = this.DataContext as SikibetuCollectionVM;
            if (vm != null)
            {
                vm.SelectedItems = this.listView.SelectedItems;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
