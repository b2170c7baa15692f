/*
 * Starts the program and routes it by the "/Action" command-line value. First it stores the
 * arguments, merges the theme dictionaries (with an extra one on Windows NT versions below 6.0),
 * and applies the footer and shortcut settings. "KillMihariban" closes the open windows and exits.
 * Any other non-empty action runs a WhatsNew context. No action builds GuardVM and its hidden
 * GuardMainWindow. Both running paths take a named mutex held in a static field, so a second copy
 * shuts down at once. The Exit and unhandled-exception handlers close that mutex.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Legal.Tokinet.Mihariban;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using JalsaLia.Util.Logging;
using System.Reflection;
using System.Diagnostics;

namespace Legal
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set only on the path with no action; Application_Exit closes it when it is not null.
        /// </summary>
        GuardVM? _vm;

        /// <summary>
        /// Assigned at the top of Application_Startup; holds an empty array rather than null when
        /// there are no arguments.
        /// </summary>
        string[]? _appStartupArgs = null!;

        private static ILog Log = Logger.GetLog(typeof(App));
        /// <summary>
        /// Kept in a field so the named mutex stays owned for the life of the process; both
        /// shutdown handlers close it.
        /// </summary>
        private static System.Threading.Mutex? mSingleInstanceMutex = null;

        string[]? AppStartupArgs
        {
            get
            {
                return _appStartupArgs;
            }
        }
        /// <summary>
        /// Returns the text after the first '=' of the first argument that starts with paramName,
        /// ignoring case. For example, "/action=WhatsNewSetting" gives "WhatsNewSetting". A
        /// matching argument without '=' is skipped and the search goes on. It returns an empty
        /// string when nothing matches. It needs _appStartupArgs already set.
        /// </summary>
        private string GetAppStartupArgValue(string paramName)
        {
            foreach (string arg in _appStartupArgs!)
            {
                if (arg != null && arg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                {
                    int index = arg.IndexOf('=');
                    if (index > 0)
                    {
                        try
                        {
                            return arg.Substring(index + 1);
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Encodes the NT version as Major*100+Minor, so 5.1 gives 501 and 6.1 gives 601; any other
        /// platform gives -1.
        /// </summary>
        private int GetSystemOSVersion()
        {
            int version = -1;
            OperatingSystem os = System.Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT)
            {
                version = os.Version.Major * 100 + os.Version.Minor;
            }
            return version;
        }
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Normalised to an empty array so GetAppStartupArgValue can loop without a null check.
            if (e.Args == null || e.Args.Length < 1)
                _appStartupArgs = new string[0];
            else
                _appStartupArgs = e.Args;

            int osVersion = GetSystemOSVersion();

            //画面テーマ 基本部品読み込み
            var resBaseDictionary = new ResourceDictionary();
            // The base theme is merged first, so the OS-specific dictionary added after it
            // overrides any keys they share.
            resBaseDictionary.Source = new Uri("LTokinetMihari;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
            Current.Resources.MergedDictionaries.Add(resBaseDictionary);
            //画面テーマ OS別設定
            ResourceDictionary? resDictionary;
            // True only for NT versions before 6.0, such as 501; the -1 from non-NT platforms is
            // excluded by the > 0 test.
            if (osVersion > 0 && osVersion < 600)
            {
                resDictionary = new ResourceDictionary();
                resDictionary.Source = new Uri("LTokinetMihari;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
                Current.Resources.MergedDictionaries.Add(resDictionary);
            }

            try
            {
                // A failure here is ignored so startup continues.
                Legal.UI.Util.Print.Html.HtmlPrintItem.deleteFooter(false);
            }
            catch { }

            // On every start, the shortcut is created or deleted to match the saved Shortcut
            // option; errors are ignored.
            try
            {
                var option = new MiharibanOption();
                option.Load();
                if (option.Shortcut)
                {
                    //ショートカットを作成
                    Legal.Tokinet.Model.Mihariban.MiharibanShortcut.CreateShortcut(true);
                }
                else
                {
                    //ショートカットを削除
                    Legal.Tokinet.Model.Mihariban.MiharibanShortcut.DeleteShortcut();
                }
            }
            catch { }


            Window? window = null!;
            try
            {
                // This comparison is case-sensitive, so only the exact text "KillMihariban" takes
                // this branch.
                if (GetAppStartupArgValue("/Action") == "KillMihariban")
                {
                    //表示用ウィンドウが存在していたら終了させる
                    MiharibanFinder.AllClose();
                    Shutdown();
                    return;
                }
                else if (!string.IsNullOrEmpty(GetAppStartupArgValue("/Action")))
                {
                    //ウィンドウが存在していたら終了させる
                    string mutexName = "Legal.WhatsNew." + G2Bridge.G2ENV.LglTopicsService.Instance.AppID.ToUpper();

                    if (G2Bridge.G2ENV.LglTopicsService.Instance.IsNikon)
                    {
                        mutexName = mutexName + "P";
                    }
                    if (GetAppStartupArgValue("/Action") == "WhatsNewSetting")
                    {
                        mutexName = mutexName + ".Setting";
                    }

                    bool singleAccess;
                    // The mutex is created already owned. singleAccess is false when another
                    // process holds this name, so this copy exits.
                    mSingleInstanceMutex = new System.Threading.Mutex(true, mutexName, out singleAccess);
                    if (!singleAccess)
                    {
                        Shutdown();
                        return;
                    }

                    Tokinet.WhatsNew.WhatsNewCtx context = new Tokinet.WhatsNew.WhatsNewCtx();
                    context.Action = GetAppStartupArgValue("/Action");
                    context.Run();
                    // Returns before the final Show, because no window is created on this path.
                    return;
                }
                else
                {
                    // Uses a different prefix from the WhatsNew mutex, so a guard instance and a
                    // WhatsNew instance can run together.
                    string mutexName = "Legal.Mihariban." + G2Bridge.G2ENV.LglTopicsService.Instance.AppID.ToUpper();

                    if (G2Bridge.G2ENV.LglTopicsService.Instance.IsNikon)
                    {
                        mutexName = mutexName + "P";
                    }

                    bool singleAccess;
                    mSingleInstanceMutex = new System.Threading.Mutex(true, mutexName, out singleAccess);
                    if (!singleAccess)
                    {
                        Shutdown();
                        return;
                    }
                    // ViewModelの取得と実行
                    this._vm = new GuardVM(Tokinet.Model.Mihariban.MiharibanManager.Instance);
                    // A second guard: it shuts down if a window with the view model's title
                    // already exists.
                    if (MiharibanFinder.IsExistWindow(_vm.Title))
                    {
                        Shutdown();
                        return;
                    }

                    // The version check comes after GuardVM is created but before Start, so a
                    // failed check never starts it.
                    if (!Tokinet.Model.Mihariban.MiharibanManager.Instance.IsAppVersionOK)
                    {
                        MessageBox.Show("対象バージョンでないため、起動できません。", "見張り番");
                        Shutdown();
                        return;
                    }

                    // Start runs before the window exists; the GuardMainWindow constructor then
                    // sets vm.MainWindow.
                    _vm.Start();

                    // Viewの取得
                    window = new GuardMainWindow(_vm);
                    window!.DataContext = _vm;
                    // The window stays out of the taskbar; GuardMainWindow also keeps itself
                    // hidden.
                    window!.ShowInTaskbar = false;

                }
            }
            catch (Exception ex)
            {
                // Any startup exception is shown and the app shuts down before reaching
                // window.Show.
                MessageBox.Show("エラー：" + ex.Message);
                this.Shutdown();
                return;
            }

            // Viewの表示
            window!.Show();
        }

        /// <summary>
        /// Closes the mutex, logs the exception and marks it handled, shows a message, then ends
        /// the process with exit code -1.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if (mSingleInstanceMutex != null)
                {
                    mSingleInstanceMutex.Close();
                }
            }
            catch { }

            // The original exception is kept as the inner exception, so the log keeps its details.
            Exception ex = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);

            Log.Write(ex, "DispatcherUnhandledException", LogSeverity.Error);

            //処理が進行中にハンドル
            e.Handled = true;

            //処理無いでハンドルされなかった場合は、アプリがクラッシュするので
            //注意すること。
            MessageBox.Show(ex.Message, "LTokinetMihari", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(-1);
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (mSingleInstanceMutex != null)
                {
                    mSingleInstanceMutex.Close();
                }
            }
            catch { }

            //自動で起動する
            try
            {
                MiharibanOption option = new MiharibanOption();
                option.Load();
                // After a non-Kill action (a WhatsNew run), when ExecuteSetting.WithApp is on, the
                // entry executable is relaunched with no arguments, so it takes the guard path.
                if (!string.IsNullOrEmpty(GetAppStartupArgValue("/Action")) && GetAppStartupArgValue("/Action") != "KillMihariban" && option.ExecuteSetting.WithApp)
                {
                    Assembly? callAssembly = Assembly.GetEntryAssembly();
                    Process.Start(callAssembly!.Location);
                }
            }
            catch { }

            // This stays null on the Kill and WhatsNew paths, and when startup failed before
            // GuardVM was created.
            if (_vm != null)
            {
                _vm.Close();
            }
        }

        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {

        }
    }
}
