/*
 * A window whose xxx handler makes its own ServiceMgr, asks it for the "BOX" service as an
 * IJalsaLiaDoCmdService and runs the "SELECT" command with an empty parameter and request.
 */
using System.Windows;
using System.Windows.Controls;
using JalsaLia.Driver;
using JalsaLia.ExternalAccess.Service.DoCmd;

namespace AlvaLio
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();
		}

		private void xxx(object sender, RoutedEventArgs e)
		{
			var serviceMgr = new ServiceMgr();

			//BOX
			var doService = serviceMgr.GetService("BOX") as IJalsaLiaDoCmdService;

			doService.DoCmd("SELECT", new DoCmdParameter(), new DoCmdRequest());
		}
	}
}
