using System;

using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

namespace EvviRel
{
    /// <summary>
    /// 起動処理用のクラスです。
    /// </summary>
    public class App : System.Windows.Application
    {
		#region private static field
		private static ILog Log = Logger.GetLog(typeof(App));
		#endregion

        #region private field
		private Legal.TJBView.TJBViewApp _app = null;
        #endregion

        #region event

		private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
			//
			// Read the OS version
			//
			int sysVersion = GetSystemOSVersion();

            //
            // 基本のテーマを追加　すべてのOSで有効
            //
            System.Windows.ResourceDictionary dictionaries = new System.Windows.ResourceDictionary();
            dictionaries.Source = new Uri("EvviRel;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionaries);

			//
			// XP用のテーマを追加
			// テーマを追加し後のテーマで上書きされる．
			//
			if(sysVersion > 0 && sysVersion < 600) {	// =XP
				System.Windows.ResourceDictionary xpDictionaries = new System.Windows.ResourceDictionary();
				xpDictionaries.Source = new Uri("EvviRel;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
				System.Windows.Application.Current.Resources.MergedDictionaries.Add(xpDictionaries);
			}

			bool isInstalled2004 = Jis2004FontChecker.IsInstalled2004();

			if(isInstalled2004 == false) {	// JIS90が適用される環境でのフォント変更
				System.Windows.ResourceDictionary jis90Dictionaries = new System.Windows.ResourceDictionary();
				jis90Dictionaries.Source = new Uri("EvviRel;component/Theme/ThemeJis90.xaml", UriKind.RelativeOrAbsolute);
				System.Windows.Application.Current.Resources.MergedDictionaries.Add(jis90Dictionaries);
			}
            
            _app = new Legal.TJBView.TJBViewApp();
            try
            {
                _app.Init(e.Args);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("エラー：" + ex.Message);
                this.Shutdown();
                return;
            }

            //
            // 読み取り専用の場合のテーマを追加
            //
			if(_app.AppCtx.ReadOnly == true) {
				System.Windows.ResourceDictionary readOnlyDictionaries = new System.Windows.ResourceDictionary();

				if(isInstalled2004 == false) {	// JIS90が適用される環境でのフォント変更
					readOnlyDictionaries.Source = new Uri("EvviRel;component/Theme/ThemeReadOnlyJis90.xaml", UriKind.RelativeOrAbsolute);
				} else {
					readOnlyDictionaries.Source = new Uri("EvviRel;component/Theme/ThemeReadOnly.xaml", UriKind.RelativeOrAbsolute);
				}

				System.Windows.Application.Current.Resources.MergedDictionaries.Add( readOnlyDictionaries );
			}

			System.Windows.Window mainWindow = _app.AppCtx.MainWindow;
            mainWindow.Show();
        }

        private void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            e.ApplicationExitCode = 0;
            if (_app != null)
            {
                e.ApplicationExitCode = _app.ExitCode;
            }
            else
            {
                e.ApplicationExitCode = 1;
            }
        }

		/// <summary>
		/// Get OS Version as integer.
		/// Major * 100 + Minor
		/// </summary>
		/// <returns>OS check (MAJOR and MINOR)</returns>
		private int GetSystemOSVersion () {
			int		version = -1;

			System.OperatingSystem info = System.Environment.OSVersion;

	        if (info.Platform == System.PlatformID.Win32NT) {
				// MAJOR * 100 + MINOR
				version = info.Version.Major * 100 + info.Version.Minor;
			}
			return version;
		}

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception innerException = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            Log.Write(innerException, "DispatcherUnhandledException", LogSeverity.Error);
            e.Handled = true;
            System.Windows.MessageBox.Show(innerException.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            if (_app != null && _app.AppCtx != null) {
                try {
                    _app.AppCtx.OnClosing(this, new System.ComponentModel.CancelEventArgs());
                    Environment.Exit(_app.AppCtx.ExitCode);
                }
                catch (Exception ex) {
                    Log.Write(ex);
                }
            }
            Environment.Exit(-1);
        }
        #endregion

		#region generated code
		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent() {
	            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
	            this.Exit += new System.Windows.ExitEventHandler(this.Application_Exit);
	            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Application_DispatcherUnhandledException);
		}

		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.STAThreadAttribute()]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public static void Main() {
			EvviRel.App app = new EvviRel.App();
			app.InitializeComponent();
			app.Run();
		}
		#endregion
    }
}
