/*
 * Code-behind for a user control whose constructor only loads its XAML layout. It has no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenSikitikenView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenSikitikenView : UserControl
    {
        public BukkenSikitikenView()
        {
            InitializeComponent();
        }
    }
}
