/*
 * A ListView that scrolls its selected item into view both when it loads and when the selection
 * changes, but only while visible.
 */
using System.Windows;
using System.Windows.Controls;


namespace Legal.UI.Controls
{
    /// <summary>
    /// Description for AutoScrollListView.
    /// </summary>
    public class AutoScrollListView : ListView
    {
        /// <summary>
        /// Initializes a new instance of the AutoScrollListView class.
        /// </summary>
        public AutoScrollListView()
        {
            this.SelectionChanged += new SelectionChangedEventHandler(SelectionChangedHandler);
            this.Loaded += new RoutedEventHandler(LoadedHandler);
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsVisible && this.SelectedItem != null)
                {
                    // Layout is updated first so item containers exist before ScrollIntoView; any
                    // exception is swallowed and leaves the scroll position as it is.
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
                // A hidden list skips scrolling here; the Loaded handler covers a selection made
                // before the list was shown.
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
