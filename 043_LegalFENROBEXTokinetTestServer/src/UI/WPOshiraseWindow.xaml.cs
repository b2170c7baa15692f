/*
 * A dialog that collects text in Naiyou and an optional file path in TempuFile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
	/// <summary>
	/// WPOshiraseWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class WPOshiraseWindow : Window
	{
		public WPOshiraseWindow()
		{
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// When Naiyou is empty, DialogResult stays unset and the window stays open.
			if(!String.IsNullOrEmpty(Naiyou.Text))
			{
				DialogResult = true;
			}
		}

		private void FileSelectButton_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog w = new OpenFileDialog();
			// Zip files are offered first, with all files as the fallback.
			w.Filter = @"Zip Files (.zip)|*.zip|All Files (.*)|*.*";
			if(w.ShowDialog() == true)
			{
				// Only the path is stored; the file itself is not opened here.
				TempuFile.Text = w.FileName;
			}
		}
	}
}
