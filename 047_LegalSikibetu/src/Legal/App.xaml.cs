/*
 * Entry point of the WPF application. It allows a single running instance through a named mutex,
 * builds an LTSikibetuApp from the startup arguments and then either shows the context's window as
 * a dialog or runs its DoExec. The exit code is held in _ReturnValue and handed to
 * Environment.Exit when the application exits. Unhandled dispatcher exceptions end the process
 * with -1.
 */
using System;
using System.Windows;
using Legal.Sikibetu;

namespace Legal
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App
    {
		/// <summary>
		/// Kept in a static field so the mutex object stays referenced while the process runs.
		/// </summary>
		static System.Threading.Mutex mSingleInstanceMutex;

		private int _ReturnValue = 0;

		/// <summary>
		/// スタートアップ
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">SArtupEventArgsを含むイベント引数</param>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			bool isExist = false;
			mSingleInstanceMutex = new System.Threading.Mutex(true, "Legal.LTSikibetuApp", out isExist);
			// isExist receives createdNew, so false means another instance already owns the mutex
			// name.
			if (isExist == false)
			{
				_ReturnValue = -1; //二重起動の場合は即終了
				Environment.Exit(_ReturnValue);
			}
			LTSikibetuApp App = new LTSikibetuApp();
			App.Init(e.Args);
			if (App.AppCtx != null)
			{
				// Reading MainWindow may build the window on first access; contexts such as the
				// rights-holder one cache it, so the second read gets the same instance.
				if (App.AppCtx.MainWindow != null)
				{
					Window win = App.AppCtx.MainWindow;
					if (win != null)
						win.ShowDialog();
					// On the window path _ReturnValue stays 0, whatever the context's ReturnValue
					// is.
					this.Shutdown();
				}
				else
				{
					App.AppCtx.DoExec();
					// The long is cast to int. Values such as 0, 1, 2 or 99 from the version check
					// become the exit code passed on by Application_Exit.
					_ReturnValue = (int)App.AppCtx.ReturnValue;
					this.Shutdown();
				}
			}
		}

		/// <summary>
		/// アプリEXIT
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="e">ExitEventArgsを含むイベント引数</param>
		private void Application_Exit(object sender, ExitEventArgs e)
		{
			//シャットダウンモードはOnLastWindowCloseで最後のウィンドウさえ閉じてしまえば、
			//プレゼンハンドルのOstCloseQueryが通らなくてもシャットダウンするものなので注意
			//明示的にこれが必要
			this.Shutdown();
			Environment.Exit(_ReturnValue);
		}

		private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.Message, "未処理の例外検出：強制終了します");
			this.Shutdown();
			Environment.Exit(-1);
		}
	}
}
