/*
 * Loads a WPF dialog whose OK and Cancel handlers set DialogResult to true or false, which closes
 * a modal window and tells the caller which button was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Kobunsho
{
	/// <summary>
	/// PasswordDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class PasswordDialog : Window
	{
		public PasswordDialog()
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
