/*
 * Code-behind for the footer user control. The constructor only loads the XAML layout through
 * InitializeComponent, and all content comes from that markup.
 */
using Legal.ToukiJouhouBox;
using System.Windows;
using System.Windows.Controls;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.UI.Core.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenFooterView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenFooterView : UserControl
    {
        public BukkenFooterView()
        {            
            InitializeComponent();
        }
    }
}
