/*
 * Tracks the grid's selected ToukiJohoFudousanVM rows across SelectionChanged events and hands the
 * list to a ToukiJohoSelectVM data context.
 */
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using System.Collections.Generic;
using System.Windows.Controls;

namespace JalsaLia.QUABEVIK.ToukiJoho.Select
{
    /// <summary>
    /// ToukiboListControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiboListControl : UserControl
    {
        private List<ToukiJohoFudousanVM> SelectedItems = new List<ToukiJohoFudousanVM>();

        public ToukiboListControl()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Removed rows are dropped before added rows are appended, and the Contains checks
            // keep each row in the list only once.
            foreach (ToukiJohoFudousanVM item in e.RemovedItems)
            {

                if (SelectedItems.Contains(item))
                {
                    SelectedItems.Remove(item);
                }
            }


            foreach (ToukiJohoFudousanVM item in e.AddedItems)
            {
                if (!SelectedItems.Contains(item))
                {
                    SelectedItems.Add(item);
                }
            }

            var TTT = this.DataContext as ToukiJohoSelectVM;
            if (TTT != null)
            {
                // The same list instance is assigned every time, so the view model also sees later
                // changes to it.
                TTT.SelectedItems = SelectedItems;
            }




        }
    }
}
