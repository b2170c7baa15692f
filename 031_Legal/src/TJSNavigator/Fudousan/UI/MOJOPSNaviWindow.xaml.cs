namespace Legal.TJSNavigator.Fudousan.UI
{
	using System;
	using System.Windows;
	using JalsaLia.Util.Logging;

	/// <summary>
	/// MOJOPSNaviWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MOJOPSNaviWindow : Window
	{
		static ILog Log = Logger.GetLog(typeof(MOJOPSNaviWindow));

		public MOJOPSNaviWindow()
		{
			InitializeComponent();
		}

		public MOJOPSNaviPresenter GetPresenter()
		{
			return this.MainView.GetPresenter();
		}

		/// <summary>
		/// Asks the presenter of the hosted view; a refused close is cancelled, and an exception
		/// is logged and lets the window close.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				MOJOPSNaviPresenter presenter = GetPresenter();
				if (presenter != null)
				{
					if (presenter.CanClose())
					{
						presenter.DoClose();
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
			}
		}
	}
}
