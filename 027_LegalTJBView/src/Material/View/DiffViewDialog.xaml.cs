/*
 * Shows two documents side by side, taken from the NewFlow and OldFlow of a DiffVM data context,
 * in docViewerNew and docViewerOld. FitToPage scales each viewer so a page fills its width, and
 * runs on load, resize and data context change. Two scroll handlers copy a scroll viewer's
 * vertical offset into the inner ScrollViewer of a document viewer. Two buttons switch
 * GroupsGrid's column widths between a 9:1 or 1:9 split and an even one.
 */
using System.Windows;
using JalsaLia.UI.Core.Util;
using System.Windows.Controls;

namespace Legal.TJBView.Material.View
{
    /// <summary>
    /// DiffViewDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DiffViewDialog : Window
    {
        public DiffViewDialog()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void docViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FitToPage();
        }
        /// <summary>
        /// Zoom is a percentage: the viewer's ActualWidth divided by the page width, times 100. For
        /// example, a 600-wide viewer and an 800 page width give 75. A side with a null flow is
        /// skipped, nothing happens without a DiffVM, and any exception is swallowed.
        /// </summary>
        void FitToPage()
        {
            try
            {
                var vm = this.DataContext as DiffVM;
                if (vm != null)
                {

                    if (vm.NewFlow != null)
                    {
                        docViewerNew.Zoom = docViewerNew.ActualWidth / vm.NewFlow.PageWidth * 100; ;
                    }
                    if (vm.OldFlow != null)
                    {
                        docViewerOld.Zoom = docViewerOld.ActualWidth / vm.OldFlow.PageWidth * 100;
                    }
                }
            }
            catch
            {
            }
        }

        private void docViewer_Loaded(object sender, RoutedEventArgs e)
        {
            FitToPage();
        }

        private void docViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FitToPage();
        }

        private void scrollViewerLeft_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
           // The left scroll viewer drives docViewerNew. If no inner ScrollViewer is found, the
           // event is ignored, and sender is assumed to be a ScrollViewer.
           var sc = WPFUIUtil.GetChildDependencyObject<ScrollViewer>(this.docViewerNew);
           if (sc != null)
           {
               sc.ScrollToVerticalOffset((sender as ScrollViewer).VerticalOffset);
           }   
        }

        private void scrollViewerRight_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Same as the left handler, but the right scroll viewer drives docViewerOld.
            var sc = WPFUIUtil.GetChildDependencyObject<ScrollViewer>(this.docViewerOld);
            if (sc != null)
            {
                sc.ScrollToVerticalOffset((sender as ScrollViewer).VerticalOffset);
            }   
        }

        /// <summary>
        /// If OldGroup is at least as wide as NewGroup, column 0 gets 9* and column 1 gets 1*;
        /// otherwise both go back to 1*. Equal widths, as after an even split, take the first
        /// branch.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.OldGroup.ActualWidth >= this.NewGroup.ActualWidth)
            {
                GroupsGrid.ColumnDefinitions[0].Width = new GridLength(9, GridUnitType.Star);
                GroupsGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                if (this.OldGroup.ActualWidth < this.NewGroup.ActualWidth)
                {
                    GroupsGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    GroupsGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// If OldGroup is no wider than NewGroup, the columns become 1* and 9*; otherwise both go
        /// back to 1*. Equal widths take the first branch.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (this.OldGroup.ActualWidth <= this.NewGroup.ActualWidth)
            {
                GroupsGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                GroupsGrid.ColumnDefinitions[1].Width = new GridLength(9, GridUnitType.Star);

            }
            else
            {
                if (this.OldGroup.ActualWidth > this.NewGroup.ActualWidth)
                {
                    GroupsGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                    GroupsGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                }
            }
        }
    }
}
