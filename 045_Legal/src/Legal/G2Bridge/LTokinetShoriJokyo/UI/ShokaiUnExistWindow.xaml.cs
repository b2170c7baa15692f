/*
 * A dialog whose button closes it with DialogResult set to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.G2Bridge.LTokinetShoriJokyo.UI
{
    /// <summary>
    /// ShokaiUnExistWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ShokaiUnExistWindow : Window
    {
        public ShokaiUnExistWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult makes ShowDialog return true to the caller.
            DialogResult = true;
            Close();
        }
    }
}
