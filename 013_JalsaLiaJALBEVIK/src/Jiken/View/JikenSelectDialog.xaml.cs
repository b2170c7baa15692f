/*
 * Code-behind of the case-sheet search dialog. The filter radio buttons pass their Tag to the view
 * model's FolderStatus, and OK closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.JALBEVIK.Jiken.View
{
    /// <summary>
    /// 事件シートを検索して選ぶダイアログ（DataContext は JikenSelectVM）。
    /// </summary>
    public partial class JikenSelectDialog : Window
    {
        public JikenSelectDialog()
        {
            InitializeComponent();
        }

        private void OnFolderStatus(object sender, RoutedEventArgs e)
        {
            // Nothing happens while the DataContext is not a JikenSelectVM. The clicked button's
            // Tag string is the status value.
            JikenSelectVM vm = DataContext as JikenSelectVM;
            if (vm != null)
                vm.FolderStatus = (string)((RadioButton)sender).Tag;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
