/*
 * Loads a WPF dialog whose OK handler sets DialogResult to true, which closes the window when it
 * was shown with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Kobunsho
{
	/// <summary>
	/// KobunshoDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class KobunshoDialog : Window
	{
		public KobunshoDialog()
		{
			this.InitializeComponent();
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
