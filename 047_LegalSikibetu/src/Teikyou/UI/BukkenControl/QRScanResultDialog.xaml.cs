/*
 * Result dialog whose two OK buttons both set DialogResult to true; one sets IsRenzokuMode to
 * false and the other to true, and this only happens when the data context is a TSJTeikyouVM.
 */
using System.Windows;
using System.Windows.Controls;
using Legal.Sikibetu.Teikyou.VM;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
	public partial class QRScanResultDialog : Window
	{
		public QRScanResultDialog()
		{
			InitializeComponent();
		}

		//ＯＫ
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			var vm = this.DataContext as TSJTeikyouVM;
			if (vm != null) {
				vm.IsRenzokuMode = false;
			}
		}
		
		//ＯＫ（連続して開く）
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			var vm = this.DataContext as TSJTeikyouVM;
			if (vm != null) {
				vm.IsRenzokuMode = true;
			}
		}
	}
}
