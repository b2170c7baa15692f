/*
 * Shows a result text in a window and returns the user's choice through DialogResult. Callers set
 * the text with SetMessage and may call SetWarning before showing it to swap the normal button
 * area for the warning button area. Each button handler sets DialogResult and closes the window.
 */
using System.Windows;
using System.Windows.Controls;


namespace Legal.Sikibetu.Teikyou.UI.Main {
    /// <summary>
    /// CheckResultDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckResultDialog : Window {
        public CheckResultDialog() {
            InitializeComponent();
        }

        public void SetMessage(string message) {
            this.ResultArea.Text = message;
        }

        public void SetWarning() {
            this.NormalButtonArea.Visibility = System.Windows.Visibility.Collapsed;
            this.WarningButtonArea.Visibility = System.Windows.Visibility.Visible;
        }


        private void Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            // Only this handler reports false; the other two report true.
            DialogResult = false;
            Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            Close();
        }
    }
}
