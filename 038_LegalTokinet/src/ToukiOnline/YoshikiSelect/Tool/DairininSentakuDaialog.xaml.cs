/*
 * Window whose button click sets DialogResult to true, so the code that opened it can tell a
 * confirmed choice from a cancelled one.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// DairininSentakuDaialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DairininSentakuDaialog : Window
    {

        public DairininSentakuDaialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
