using System.Windows;
using System.ComponentModel;
namespace Legal.XDsigValidator.UI
{
    /// <summary>
    /// XDSigValidatorMainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class XDSigValidatorMainWindow : Window
    {
        public XDSigValidatorMainWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, which can refuse this while printing.
            this.Close();
        }

        /// <summary>
        /// アクティブ化時も最大化対象にするため
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {
            // An infinite MaxHeight lifts any height limit.
            this.MaxHeight = double.PositiveInfinity;
        }

        /// <summary>
        /// 印刷処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.browser.Print(true);
        }

        /// <summary>
        /// 証明書View破棄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            // WPF raises Closed only when Closing was not cancelled, so disposal follows the
            // printing check.
            this.browser.Dispose();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
             // Cancelling here keeps the window, and the browser disposed on close, alive while
             // printing runs; the message tells the user why closing did nothing.
             if (this.browser.Printing)
             {
                 MessageBox.Show("印刷中です");
                 e.Cancel = true;
             }
        }
    }
}
