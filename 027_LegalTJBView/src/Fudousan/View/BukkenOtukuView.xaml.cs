/*
 * Code-behind for a user control whose constructor only loads its XAML. Layout and bindings live
 * in the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenOtukuView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenOtukuView : UserControl
    {
        public BukkenOtukuView()
        {
            InitializeComponent();
        }
    }
}
