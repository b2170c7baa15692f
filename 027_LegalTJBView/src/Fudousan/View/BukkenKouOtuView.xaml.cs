/*
 * Code-behind for a user control. The constructor only loads the XAML, so all behaviour is in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenKouOtuView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenKouOtuView : UserControl
    {
        public BukkenKouOtuView()
        {
            InitializeComponent();
        }
    }
}
