/*
 * Hosts the user configuration view and, as the window closes, lets that view's presenter decide:
 * the close goes ahead after the presenter's close handling when it allows it, and is cancelled
 * otherwise.
 */
namespace Legal.TJSNavigator.UserConfig.UI
{
	using System.Windows;
	using Legal.UI;
	
	/// <summary>
	/// UserConfigAppMainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class UserConfigAppMainWindow : Window
	{
		#region public constructors

		public UserConfigAppMainWindow()
		{
			InitializeComponent();
		}
		#endregion
		
		public UserConfigAppMainPresenter GetPresenter()
		{
			return this.MainView.GetPresenter();
		}
		
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				UserConfigAppMainPresenter presenter = GetPresenter();
				// With no presenter, the close goes ahead untouched.
				if(presenter != null)
			    {		
			        if(presenter.CanClose())
			        {        
			            presenter.DoClose();
			        }
			        else
			        {
			            e.Cancel = true;
			        }
			    }
			}catch{}
		}
	}
}
