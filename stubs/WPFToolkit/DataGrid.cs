// Stand-in for the WPF Toolkit's DataGrid: the framework's DataGrid, with the toolkit's typed
// Columns collection and Sorting event.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Microsoft.Windows.Controls
{
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        private readonly ObservableCollection<DataGridColumn> _columns = new ObservableCollection<DataGridColumn>();

        public DataGrid()
        {
            _columns.CollectionChanged += OnColumnsChanged;
        }

        /// <summary>
        /// The grid's columns; every change is carried over to the framework grid's own list.
        /// </summary>
        public new ObservableCollection<DataGridColumn> Columns
        {
            get { return _columns; }
        }

        public new event DataGridSortingEventHandler Sorting;

        protected override void OnSorting(System.Windows.Controls.DataGridSortingEventArgs eventArgs)
        {
            DataGridSortingEventHandler handler = Sorting;
            if (handler != null)
            {
                DataGridSortingEventArgs args = new DataGridSortingEventArgs(eventArgs.Column);
                handler(this, args);
                eventArgs.Handled = args.Handled;
            }
            // Sorts by the column unless a handler has marked the event handled.
            base.OnSorting(eventArgs);
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<System.Windows.Controls.DataGridColumn> columns = base.Columns;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    columns.Move(columns.IndexOf((DataGridColumn)e.OldItems[0]), e.NewStartingIndex);
                    return;
                case NotifyCollectionChangedAction.Reset:
                    for (int i = columns.Count - 1; i >= 0; i--)
                    {
                        if (columns[i] is DataGridColumn && !_columns.Contains((DataGridColumn)columns[i]))
                        {
                            columns.RemoveAt(i);
                        }
                    }
                    break;
            }
            if (e.OldItems != null)
            {
                foreach (DataGridColumn column in e.OldItems)
                {
                    columns.Remove(column);
                }
            }
            if (e.NewItems != null)
            {
                int index = e.NewStartingIndex;
                foreach (DataGridColumn column in e.NewItems)
                {
                    columns.Insert(index < 0 || index > columns.Count ? columns.Count : index, column);
                    index++;
                }
            }
        }
    }
}
