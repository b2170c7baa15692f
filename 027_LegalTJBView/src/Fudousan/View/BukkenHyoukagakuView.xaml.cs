/*
 * Code-behind for a user control. Its constructor only calls InitializeComponent, leaving layout
 * and bindings to the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenHyoukagakuView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenHyoukagakuView : UserControl
    {
        public BukkenHyoukagakuView()
        {            
            InitializeComponent();
        }
    }
}
