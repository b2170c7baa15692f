/*
 * Code-behind for a modal window whose button closes it with a true result, but only once the
 * depositor-name box has text.
 */
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.YoshikiSelect.Tool
{
    /// <summary>
    /// KyoutakuInitKohoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class KyoutakuInitKohoDialog : Window
    {
        public KyoutakuInitKohoDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Null or empty Text keeps the window open after the message; whitespace-only text
            // passes this check.
            if (string.IsNullOrEmpty(txtSimei.Text))
            {
                MessageBox.Show("「供託者氏名」欄は必ず入力してください。");
                e.Handled = false;
                return;
            }

            DialogResult = true;

        }
    }
}
