/*
 * Code-behind for a preview window. Its button sets DialogResult to true, which closes the window
 * when it was opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor {
	/// <summary>
	/// ShinseiUnitPreviewDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class ShinseiUnitPreviewDialog : Window {
		public ShinseiUnitPreviewDialog() {
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			this.DialogResult = true;
		}
	}
}
