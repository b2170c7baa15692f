/*
 * Code-behind for a user control whose constructor only calls InitializeComponent. Everything else
 * is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenKoukuView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenKoukuView : UserControl
    {
        public BukkenKoukuView()
        {
            InitializeComponent();
        }
    }
}
