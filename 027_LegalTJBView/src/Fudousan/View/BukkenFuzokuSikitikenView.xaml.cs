/*
 * Code-behind for a user control. The constructor just loads the XAML, so everything visible is
 * defined in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenFuzokuSikitikenView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenFuzokuSikitikenView : UserControl
    {
        public BukkenFuzokuSikitikenView()
        {
            InitializeComponent();
        }
    }
}
