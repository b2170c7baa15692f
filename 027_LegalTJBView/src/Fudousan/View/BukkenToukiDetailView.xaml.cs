/*
 * Code-behind for a detail user control. Its constructor only calls InitializeComponent, leaving
 * all content to the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenToukiDetailView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenToukiDetailView : UserControl
    {
        public BukkenToukiDetailView()
        {
            InitializeComponent();
        }
    }
}
