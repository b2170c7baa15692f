/*
 * Code-behind for a user control whose constructor only calls InitializeComponent. All behaviour
 * lives in the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenToukisyoView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenToukisyoView : UserControl
    {
        public BukkenToukisyoView()
        {
            InitializeComponent();
        }
    }
}
