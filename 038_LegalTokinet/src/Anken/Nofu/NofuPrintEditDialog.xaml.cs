/*
 * Wraps a `browser` control in a WPF dialog: a command prints it, Cancel closes with a false
 * result, closing is refused while printing, and Closed disposes the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Nofu
{
	/// <summary>
	/// NofuPrintEditDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class NofuPrintEditDialog : Window
	{
		public NofuPrintEditDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// 印刷中かどうか
		/// </summary>
		public bool Printing
		{
			// Lets callers check the print state, since the window refuses to close while this is
			// true.
			get
			{
				return this.browser.Printing;
			}
		}


		private void PrintCmd(object sender, RoutedEventArgs e)
		{
			this.browser.Print(true);
		}

		/// <summary>
		/// このウインドウがクローズされた時コントロールをクローズする
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			this.browser.Dispose();
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.browser.Printing)
			{
				MessageBox.Show("印刷中です");
				e.Cancel = true;
			}
		}
	}
}
