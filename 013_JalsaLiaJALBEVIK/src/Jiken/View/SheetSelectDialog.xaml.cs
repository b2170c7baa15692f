/*
 * Code-behind of the sheet selection dialog. The OK handler sets DialogResult to true, which
 * closes a window shown with ShowDialog.
 */
using System.Windows;

namespace JalsaLia.JALBEVIK.Jiken.View
{
    /// <summary>
    /// 案件内の事件シートを選ぶダイアログ（DataContext は SheetSelectVM）。
    /// </summary>
    public partial class SheetSelectDialog : Window
    {
        public SheetSelectDialog()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
