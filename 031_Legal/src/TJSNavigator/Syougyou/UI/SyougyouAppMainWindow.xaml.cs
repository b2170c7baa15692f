namespace Legal.TJSNavigator.Syougyou.UI
{
	using System.Windows;

	/// <summary>
	/// SyougyouAppMainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SyougyouAppMainWindow : Window
	{
		public SyougyouAppMainWindow()
		{
			InitializeComponent();
		}

		public SyougyouAppMainPresenter GetPresenter()
		{
			return this.MainView.GetPresenter();
		}

		/// <summary>
		/// Asks the presenter of the hosted view; a refused close is cancelled, and an exception
		/// lets the window close.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				SyougyouAppMainPresenter presenter = GetPresenter();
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
			catch { }
		}
	}
}
