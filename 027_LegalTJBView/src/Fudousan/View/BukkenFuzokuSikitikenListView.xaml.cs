/*
 * Code-behind for a list user control. Its constructor only calls InitializeComponent, so all
 * layout and bindings live in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenFuzokuSikitikenListView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenFuzokuSikitikenListView : UserControl
    {
        public BukkenFuzokuSikitikenListView()
        {
            InitializeComponent();
        }
    }
}
