/*
 * Loads a WPF dialog's XAML layout; clicking OK sets DialogResult to true, so a ShowDialog call
 * closes the window and returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Kobunsho
{
	/// <summary>
	/// KobunshoSentakuDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class KobunshoSentakuDialog : Window
	{
		public KobunshoSentakuDialog()
		{
			this.InitializeComponent();
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
