/*
 * Code-behind for the passphrase-entry view. Once a password box holds exactly eight characters,
 * focus moves on by itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Sikibetu.Kenrisya.UI
{
	/// <summary>
	/// AngouSeiseiView.xaml の相互作用ロジック
	/// </summary>
	public partial class AngouSeiseiView : UserControl
	{
		/// <summary>
		/// ctor
		/// </summary>
		public AngouSeiseiView()
		{
			InitializeComponent();
		}
		private void passInputBox_KeyUp(object sender, KeyEventArgs e)
		{
			PasswordBox PasswordControl = sender as PasswordBox;
			if (PasswordControl == null)
				return;

			// Eight matches the passphrase length that CheckPassphrase in KenrisyaCtxVM requires.
			// At nine or more characters focus stays put.
			if (PasswordControl.Password.Length == 8)
				PasswordControl.MoveFocus(
					new TraversalRequest(FocusNavigationDirection.Next));
		}
	}
}
