// Stand-in for the WPF Toolkit's DataGridSortingEventArgs and its handler: the framework's
// sorting arguments, with the column as the toolkit's type.
namespace Microsoft.Windows.Controls
{
    public delegate void DataGridSortingEventHandler(object sender, DataGridSortingEventArgs e);

    public class DataGridSortingEventArgs : System.Windows.Controls.DataGridSortingEventArgs
    {
        public DataGridSortingEventArgs(System.Windows.Controls.DataGridColumn column)
            : base(column)
        {
        }

        /// <summary>
        /// The column being sorted, or null for a column that the framework generated itself.
        /// </summary>
        public new DataGridColumn Column
        {
            get { return base.Column as DataGridColumn; }
        }
    }
}
