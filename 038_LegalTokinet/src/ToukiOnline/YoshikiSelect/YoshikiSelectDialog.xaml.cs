/*
 * A modal picker in which choosing a tree item records it on the view model, and the button or a
 * double-click on a leaf item closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect
{
    /// <summary>
    /// YoshikiSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class YoshikiSelectDialog : Window
    {
        public YoshikiSelectDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it, and
            // ShowDialog returns true.
            this.DialogResult = true;
        }

        private void Mokuji_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            YoshikiSelectVM vm = this.DataContext as YoshikiSelectVM;

            if (vm != null)
            {
                YoshikiItemVM itemVM = e.NewValue as YoshikiItemVM;

                // Only YoshikiItemVM items are taken, so a null or other selection keeps the
                // previous SelectedVM.
                if (itemVM != null)
                {
                    vm.SelectedVM = itemVM;
                }
            }
        }

        private void Mokuji_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeView tree = sender as TreeView;

            if (tree != null)
            {
                YoshikiItemVM vm = tree.SelectedItem as YoshikiItemVM;

                if (vm != null)
                {
                    // Items that have children do not close the dialog; only a leaf confirms the
                    // choice.
                    if (!vm.HasChild)
                    {
                        this.Button_Click(null, null);
                    }
                }
            }
        }
    }
}
