/*
 * Code-behind for the What's New window; the Close button calls Close, so the window's normal
 * closing events still run.
 */
using System.Windows;

namespace Legal.Tokinet.WhatsNew
{
    /// <summary>
    /// WhatsNewWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WhatsNewWindow : Window
    {
        public WhatsNewWindow()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
