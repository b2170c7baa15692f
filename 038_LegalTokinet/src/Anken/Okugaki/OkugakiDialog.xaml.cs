/*
 * Loads a WPF dialog whose OK and Cancel handlers set DialogResult to true or false, which closes
 * the window when it was shown modally.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Okugaki
{
	/// <summary>
	/// OkugakiDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class OkugakiDialog : Window
	{
		public OkugakiDialog()
		{
			this.InitializeComponent();
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
	}
}
