/*
 * Code-behind for a header that accepts dropped files and hands their paths to the materials
 * collection of its SyougyouBoxVM.
 */
namespace Legal.TJBView.Syougyou.View
{
    /// <summary>
    /// Interaction logic for SyougyouHeaderView.xaml
    /// </summary>
    public partial class SyougyouHeaderView : System.Windows.Controls.UserControl
    {
        public SyougyouHeaderView()
        {
            InitializeComponent();
        }

        private void FilesDropped(object sender, System.Windows.DragEventArgs e)
        {
            // The drop is marked handled up front; any failure, such as a DataContext that is not
            // a SyougyouBoxVM, is swallowed and ends the import.
            e.Handled = true;
            try
            {
                var dc = this.DataContext as SyougyouBoxVM;
                Material.MaterialCollectionVM collect = dc.Materials;
                if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
                {
                    string[] paathes = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];
                    collect.ImportFiles(paathes);
                }
            }
            catch
            {
            }
        }
    }
}
