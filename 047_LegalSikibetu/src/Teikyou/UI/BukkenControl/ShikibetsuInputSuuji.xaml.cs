/*
 * The code-behind of this user control only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl {
	public partial class ShikibetsuInputSuuji : UserControl {
		public ShikibetsuInputSuuji() {
			InitializeComponent();
		}
	}
}
