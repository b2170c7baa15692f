/*
 * Hosts the list view and creates its WPAnkenVM, which is bound to this control, after the XAML
 * loads.
 */
using System.Windows;
using System.Windows.Controls;
using JalsaLia.Util.Logging;
using System.ComponentModel;

namespace Legal.FENROBEX.Tokinet.TestServer.UI
{
	/// <summary>
	/// WPAnkenManageView.xaml の相互作用ロジック
	/// </summary>
	public partial class WPAnkenManageView : UserControl
	{
		public WPAnkenManageView()
		{
			InitializeComponent();

			// The designer gets no view model, so no manager subscription is made there.
			if(DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			DataContext = new WPAnkenVM(this);
		}
	}
}
