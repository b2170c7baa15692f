/*
 * Code-behind for a user control whose constructor only loads its XAML layout, leaving all
 * behaviour to the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenFuzokuListView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenFuzokuListView : UserControl
    {
        public BukkenFuzokuListView()
        {
            InitializeComponent();
        }
    }
}
