/*
 * WPF window whose OK button closes it with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.QUABEVIK.ToukiJoho.Select
{
    /// <summary>
    /// ToukiboListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ToukiboListWindow : Window
    {
        public ToukiboListWindow()
        {
            // Loads the XAML markup, so its controls exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// ＯＫボタンクリック
        /// </summary>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // When shown with ShowDialog, setting DialogResult closes the window and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
