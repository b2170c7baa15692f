/*
 * Code-behind for a user control. The constructor only loads its XAML, and everything shown is
 * declared there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenToukiView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenToukiView : UserControl
    {
        public BukkenToukiView()
        {
            InitializeComponent();
        }
    }
}
