using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    /// A DataGrid that keeps its selected row on screen.
    /// </summary>
    public class AutoScrollDataGrid : Microsoft.Windows.Controls.DataGrid
    {
        public AutoScrollDataGrid()
        {
            // Scrolls to the selected row both when the grid first loads and whenever the
            // selection changes.
            this.SelectionChanged += new SelectionChangedEventHandler(SelectionChangedHandler);
            this.Loaded += new RoutedEventHandler(LoadedHandler);
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsVisible && this.SelectedItem != null)
                {
                    this.UpdateLayout();
                    this.ScrollIntoView(this.SelectedItem);
                }
            }
            catch { }
        }

        private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems != null && this.SelectedItem != null && this.IsVisible)
                {
                    this.UpdateLayout();
                    this.ScrollIntoView(this.SelectedItem);
                }
            }
            catch { }
        }
    }
}
