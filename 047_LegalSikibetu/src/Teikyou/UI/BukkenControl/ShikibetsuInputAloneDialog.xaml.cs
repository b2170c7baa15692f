/*
 * The code-behind of this window only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl {
	public partial class ShikibetsuInputAloneDialog : Window {
		public ShikibetsuInputAloneDialog() {
			InitializeComponent();
		}
	}
}
