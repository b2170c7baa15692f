/*
 * Connection-settings window that leaves closing to the hosted view's presenter: the presenter's
 * close handling runs only when it reports that it can close, and otherwise the close is
 * cancelled.
 */
namespace Legal.TJSNavigator.UserConfig.UI
{
	using System.Windows;
	using Legal.UI;

	/// <summary>
	/// 接続情報設定ウィンドウ
	/// </summary>
	public partial class UserConfigAppMainWindowEX : Window
	{
		#region コンストラクタ

		public UserConfigAppMainWindowEX()
		{
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// 接続情報設定Presenterを取得する
		/// </summary>
		/// <returns>接続情報設定Presenter</returns>
		public UserConfigAppMainPresenter GetPresenter()
		{
			return this.MainView.GetPresenter();
		}

	
		/// <summary>
		/// ウィンドウのクローズ通知
		/// </summary>
		/// <param name="sender">デフォルト引数</param>
		/// <param name="e">デフォルト</param>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// If any call throws, the exception is swallowed and Cancel stays false, so the window
			// still closes.
			try
			{
				UserConfigAppMainPresenter presenter = GetPresenter();
				if(presenter != null)
			    {		
			        if(presenter.CanClose())
			        {
						// ウィンドウが閉じられる時の処理	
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
