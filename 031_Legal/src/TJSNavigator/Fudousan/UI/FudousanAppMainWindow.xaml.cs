namespace Legal.TJSNavigator.Fudousan.UI
{
	using System;
	using System.Windows;
	using JalsaLia.Util.Logging;
	using System.Windows.Interop;

	/// <summary>
	/// FudousanAppMainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class FudousanAppMainWindow : Window
	{
		static ILog Log = Logger.GetLog(typeof(FudousanAppMainWindow));

		public FudousanAppMainWindow()
		{
			InitializeComponent();
		}

		public FudousanAppMainPresenter GetPresenter()
		{
			return this.MainView.GetPresenter();
		}

		/// <summary>
		/// The window handle (zero until the window has been shown).
		/// </summary>
		public System.IntPtr Handle
		{
			get { return new WindowInteropHelper(this).Handle; }
		}

		/// <summary>
		/// Asks the presenter of the hosted view; a refused close is cancelled, and an exception
		/// is logged and lets the window close.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				FudousanAppMainPresenter presenter = GetPresenter();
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
