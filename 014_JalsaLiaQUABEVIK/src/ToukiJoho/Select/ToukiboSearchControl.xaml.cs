/*
 * Code-behind for the search control, whose only logic is a label double-click handler that
 * creates a WorkDirUtil and calls Show on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalsaLia.QUABEVIK.ToukiJoho.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.Select
{
    /// <summary>
    /// ToukiboSearchControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiboSearchControl : UserControl
    {
        public ToukiboSearchControl()
        {
            InitializeComponent();
        }

        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A new instance is made on every double-click, and none is kept by this control.
            WorkDirUtil wdu = new WorkDirUtil();
            wdu.Show();
        }
    }
}
