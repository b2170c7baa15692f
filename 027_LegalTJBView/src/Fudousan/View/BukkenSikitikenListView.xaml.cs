/*
 * Code-behind for a list user control. Its constructor only calls InitializeComponent, so rows and
 * bindings are defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenSikitikenListView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenSikitikenListView : UserControl
    {
        public BukkenSikitikenListView()
        {
            InitializeComponent();
        }
    }
}
