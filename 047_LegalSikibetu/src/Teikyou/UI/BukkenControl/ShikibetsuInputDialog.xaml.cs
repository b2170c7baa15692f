/*
 * Window that copies the caret position of inputBox into ShikibetsuInputVM.TextSelectionStart
 * after converting it with GetTextIndex. On load it moves the caret to the end and focuses the
 * box, and after each left click it reports the new caret position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Legal.Sikibetu.Teikyou.VM;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
	public partial class ShikibetsuInputDialog : Window
	{
		public ShikibetsuInputDialog()
		{
			InitializeComponent();
		}

		private void inputBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var vm = this.DataContext as ShikibetsuInputVM;
			if (vm == null) return;
			vm.TextSelectionStart = GetTextIndex(inputBox.SelectionStart);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var vm = this.DataContext as ShikibetsuInputVM;
			if (vm == null) return;
			vm.TextSelectionStart = GetTextIndex(inputBox.Text.Length);
			inputBox.SelectionStart = inputBox.Text.Length;
			inputBox.Focus();
			inputBox.ContextMenu = null;
		}

		/// <summary>
		/// Positions 0–2 pass through, 3–5 become 3, 6–8 lose 3, 9–11 become 6, 12–14 lose 6, 15–17
		/// become 9, and 18 or more lose 9. For example, 7 gives 4 and 20 gives 11. Negative
		/// positions are returned unchanged.
		/// </summary>
		private int GetTextIndex(int position)
		{
			var selectionIndex = position;
			if(0 > selectionIndex || selectionIndex > 2) {
				if (3 <= selectionIndex && selectionIndex <= 5) {
					selectionIndex = 3;
				}
				else if (6 <= selectionIndex && selectionIndex <= 8) {
					selectionIndex -= 3;
				}else if (9 <= selectionIndex && selectionIndex <= 11) {
					selectionIndex = 6;
				}
				else if (12 <= selectionIndex && selectionIndex <= 14) {
					selectionIndex -= 6;
				}
				else if (15 <= selectionIndex && selectionIndex <= 17) {
					selectionIndex = 9;
				}
				else if (18 <= selectionIndex) {
					selectionIndex -= 9;
				}
			}
			return selectionIndex;
		}
	}
}
