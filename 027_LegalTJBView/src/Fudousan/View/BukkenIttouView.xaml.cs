/*
 * Code-behind for a user control whose constructor only loads its XAML layout. There is no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenIttouView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenIttouView : UserControl
    {
        public BukkenIttouView()
        {
            InitializeComponent();
        }
    }
}
