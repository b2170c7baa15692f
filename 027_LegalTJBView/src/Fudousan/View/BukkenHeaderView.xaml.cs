/*
 * Code-behind for the header user control. Besides loading its XAML, it accepts files dropped onto
 * it and hands their paths to the material list of the bound view model.
 */
using Legal.ToukiJouhouBox;
using System.Windows;
using System.Windows.Controls;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.UI.Core.Controls;
using Legal.TJBView.Material;
using System.Windows.Threading;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenHeaderView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenHeaderView : UserControl
    {
        public BukkenHeaderView()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// The drop is marked handled before anything else. The dropped file paths then go to the
        /// DataContext's material collection. If the DataContext is not a BukkenBoxVM, or the
        /// import fails, the empty catch swallows the exception and the drop quietly does nothing.
        /// </summary>
        private void FilesDropped(object sender, DragEventArgs e)
        {
            e.Handled = true;
            try
            {
                BukkenBoxVM bukkenVM = DataContext as BukkenBoxVM;

                MaterialCollectionVM mate = bukkenVM.Materials;
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                    mate.ImportFiles(files);
                }

            }
            catch
            {
             
            }

        }

    }
}
