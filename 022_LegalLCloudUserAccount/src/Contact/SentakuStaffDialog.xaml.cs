/*
 * Modal staff picker: the list and the selection come from the bound view model, and OK only
 * closes the dialog with a true result.
 */
using System.Windows;

namespace Legal.LCloud.Contact
{
    /// <summary>
    /// 担当者の選択ダイアログ。DataContext は StaffManagementVM。
    /// </summary>
    public partial class SentakuStaffDialog : Window
    {
        public SentakuStaffDialog()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
