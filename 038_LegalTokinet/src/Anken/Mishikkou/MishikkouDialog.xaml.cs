/*
 * Shows a WPF dialog whose `browser` control is printed from a menu item and disposed after the
 * window has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.Tokinet.Anken.Mishikkou
{
	/// <summary>
	/// MishikkouDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class MishikkouDialog : Window
	{
		public MishikkouDialog()
		{
			this.InitializeComponent();
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			browser.Print(true);
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			browser.Dispose();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (browser.Printing)
			{
				MessageBox.Show("印刷中です");
				// Cancelling keeps the window open, so Closed, which disposes the browser, does
				// not run while printing is still in progress.
				e.Cancel = true;
			}
		}
	}
}
