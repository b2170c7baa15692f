/*
 * Code-behind for a user control. Its constructor only loads the XAML layout and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJBView.Fudousan.View
{
    /// <summary>
    /// BukkenKubunView.xaml の相互作用ロジック
    /// </summary>
    public partial class BukkenKubunView : UserControl
    {
        public BukkenKubunView()
        {
            InitializeComponent();
        }
    }
}
