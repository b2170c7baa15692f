/*
 * Code-behind for an edit window whose OK and Cancel handlers set DialogResult to true or false.
 * This closes the window and gives ShowDialog that result.
 */
using System.Windows;

namespace Legal.Tokinet.Anken.Kobunsho.Kenshou
{
    /// <summary>
    /// KenshouEditDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class KenshouEditDialog : Window
    {
        public KenshouEditDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

    }
}
