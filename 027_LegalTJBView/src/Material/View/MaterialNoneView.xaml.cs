/*
 * User control that accepts files dropped onto it and passes their paths to the ImportFiles method
 * of its MaterialCollectionVM data context.
 */
using System.Windows.Controls;
using System.Windows;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// MaterialNoneView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaterialNoneView : UserControl
    {
        public MaterialNoneView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The drop is marked handled first, and drops that carry no file list are ignored. A
        /// missing MaterialCollectionVM or an exception from ImportFiles ends in the empty catch.
        /// </summary>
        private void FilesDropped(object sender, DragEventArgs e)
        {
            e.Handled = true;
            try
            {
                MaterialCollectionVM vm = this.DataContext as MaterialCollectionVM;

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                    vm.ImportFiles(files);
                }
            }
            catch
            {
            }
        }
    }
}
