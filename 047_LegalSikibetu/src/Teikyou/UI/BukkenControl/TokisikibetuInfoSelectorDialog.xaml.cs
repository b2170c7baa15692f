/*
 * Selector window with a single handler, in which its button accepts the dialog by setting
 * DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
	public partial class TokiSikibetuInfoSelectorDialog : Window
	{
		public TokiSikibetuInfoSelectorDialog()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
