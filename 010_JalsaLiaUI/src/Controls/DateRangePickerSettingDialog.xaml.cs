/*
 * Dialog whose OK handler sets DialogResult to true, which closes it and makes ShowDialog return
 * true.
 */
using System.Windows;

namespace JalsaLia.UI.Controls
{
    /// <summary>
    /// 期間の単位・期間数・方向を設定するダイアログ。DataContextはDateRangePickerVM
    /// </summary>
    public partial class DateRangePickerSettingDialog : Window
    {
        public DateRangePickerSettingDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
