/*
 * Fills four panels with one button per character. Each button's command binds to ButtonClick, and
 * the button passes itself as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
	/// <summary>
	/// 同順位符号の入力ダイアログ。ボタンは DoujuniVM.ButtonClick に自分を渡し、VM が Tag と Content で値を組み立てる。
	/// </summary>
	public partial class DoujuniSentakuDialog : Window
	{
		public DoujuniSentakuDialog()
		{
			InitializeComponent();
			AddButtons(hiraganaPanel, "hiragana", "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをん");
			AddButtons(katakanaPanel, "katakana", "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲン");
			AddButtons(eijiPanel, "eiji", "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
			AddButtons(suujiPanel, "suuji", "1234567890");
		}

		private static void AddButtons(Panel panel, string tag, string chars)
		{
			foreach (char c in chars)
			{
				var button = new Button { Content = c.ToString(), Tag = tag, Width = 30, Height = 26 };
				// The binding names no Source, so it resolves against the DataContext the button
				// inherits from the dialog; without a DataContext the buttons run no command.
				button.SetBinding(Button.CommandProperty, new Binding("ButtonClick"));
				button.CommandParameter = button;
				panel.Children.Add(button);
			}
		}
	}
}
