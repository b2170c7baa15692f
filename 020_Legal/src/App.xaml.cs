/*
 * Starts the authentication app, enforces a single instance and hands control to the
 * authentication executor. Startup stores the command-line arguments, which the two parsing
 * helpers then read. Without an /ActionCmd argument, the app holds a named mutex; a second copy
 * brings the running window forward and quits. It then builds an authentication context from the
 * executable's directory, two Tokinet callbacks and the product name and version. It passes the
 * context to AuthExecutor and shuts down when that call returns. The exit handler and the
 * unhandled-exception handler both release the mutex when it was created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalsaLia.UI.Core;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using JalsaLia.NAuth;
using JalsaLia.Util.Logging;
using JalsaLia.UI.Core.Util;

namespace Legal
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// ロガーオブジェクト
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(App));

        /// <summary>
        /// シングルインスタンスアプリ判別用ミューテックス
        /// </summary>
        private static System.Threading.Mutex mSingleInstanceMutex = null;

        /// <summary>
        /// 起動時に入力された引数
        /// </summary>
        private string[] _appStartupArgs;

        /// <summary>
        /// 起動時に入力された引数
        /// </summary>
        private string[] AppStartupArgs
        {
            get { return _appStartupArgs; }
        }

        /// <summary>
        /// コマンドパラメータから値を取得する
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private string GetAppStartupArgValue(string paramName)
        {
            // The first argument that begins with paramName, ignoring case, and contains '=' after
            // its first character decides the result: for "/ActionCmd=open" the value is "open".
            // Matching is by prefix, so the argument only has to start with paramName.
            foreach (var arg in _appStartupArgs)
            {
                if (arg != null && arg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                {
                    int index = arg.IndexOf('=');
                    if (index > 0)
                    {
                        try
                        {
                            // index is always less than the string length here, so the value after
                            // '=' may be an empty string but the call does not run past the end.
                            return arg.Substring(index + 1);
                        }
                        catch { }

                        break;
                    }
                }
            }

            // An empty string means no argument matched, which Startup treats as a normal launch.
            return string.Empty;
        }

        /// <summary>
        /// コマンドパラメータを取得する
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetAppStartupArgs()
        {
            // Keys compare without case, so "/ID=1" and "/id=2" share one entry and the later
            // argument wins.
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var arg in _appStartupArgs)
            {
                if (arg != null)
                {
                    int index = arg.IndexOf('=');
                    if (index > 0)
                    {
                        try
                        {
                            // The key is the text before the first '=', slash included, and the
                            // rest is the value: "/Id=a=b" gives key "/Id" and value "a=b".
                            // Arguments without '=', or starting with it, are skipped.
                            dict[arg.Substring(0, index)] = arg.Substring(index + 1);
                        }
                        catch { }
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// アプリケーションの起動処理ハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発行元</param>
        /// <param name="e">イベント情報　と　スタートアップ引数</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Must run before either parsing helper, since both read this field.
            _appStartupArgs = e.Args;

            // ブラウザから起動するときの引数
            string actioncmd = GetAppStartupArgValue("/ActionCmd");

            // シングルインスタンスチェック（ブラウザからの起動以外の場合のみ）
            if (string.IsNullOrEmpty(actioncmd))
            {
                // Only normal launches take this named mutex, so command-driven launches can run
                // next to an open instance.
                string mutexName = "LNAuthApp";
                bool isCreatedNew;
                // Requesting initial ownership means isCreatedNew is false when another process
                // already created the mutex under this name.
                mSingleInstanceMutex = new System.Threading.Mutex(true, mutexName, out isCreatedNew);
                if (isCreatedNew == false)
                {
                    // 既に起動しているので前面に表示して終了
                    if (WakeupWindow() == false)
                    {
                        // Reached only when the running window could not be brought forward; this
                        // instance still shuts down.
                        Log.Write(LogSeverity.Error, "Mutexの作成に失敗しました。既に起動している可能性があります。");
                    }
                    this.Shutdown();
                    return;
                }
            }

            //リソースの追加
            ThemeSettingHelper helper = new ThemeSettingHelper();
            helper.SetDefaultTheme();
            helper.AddTheme("LNAuthApp\\Theme.xaml");

            //認証に使用するファイル等のディレクトリパスを生成
            Assembly assembly = Assembly.GetExecutingAssembly();
            string path = assembly.Location;
            string dir = System.IO.Path.GetDirectoryName(path);
            // Resolves to an absolute path such as <exe folder>\AppResource\LAuth, the folder
            // handed to the authentication context.
            string authDir = System.IO.Path.GetFullPath(System.IO.Path.Combine(dir, @"AppResource\LAuth"));

            //認証コンテキストを生成
            AuthCtx context = new AuthCtx(authDir
                , new GetTokinetUserCallback(GetTokinetUser)
                , new ShowDialogCallback(EditTokinetUser));

            //アプリケーション情報を指定
            context.AppTitle = G2Bridge.G2ENV.LglTopicsService.Instance.AppName + "電子認証システム";
            string vstr = G2Bridge.G2ENV.LglTopicsService.Instance.PSVersion;
            var psPatch = G2Bridge.G2ENV.LglTopicsService.Instance.PSPatchVersion;
            // A patch of null, empty or "0" adds nothing; for version "5.1" and patch "2" the text
            // becomes "5.1 SP2".
            if (!string.IsNullOrEmpty(psPatch) && psPatch != "0")
            {
                vstr += string.Format(" SP{0}", psPatch);
            }
            context.AppVersion = vstr;

            //遷移
            if (string.IsNullOrEmpty(actioncmd))
            {
                // A normal launch runs the standard flow, while an /ActionCmd launch passes the
                // command together with every key=value argument.
                AuthExecutor.Execute(context);
            }
            else
            {
                AuthExecutor.ExecuteCmd(context, actioncmd, GetAppStartupArgs());
            }

            // The app shuts down explicitly once the executor call returns.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// シングルインスタンスアプリの2重起動を防ぐ
        /// </summary>
        /// <returns></returns>
        protected bool WakeupWindow()
        {
            bool result = false;
            try
            {
                System.Diagnostics.Process currentProc;
                System.Diagnostics.Process pairProc = null;

                currentProc = System.Diagnostics.Process.GetCurrentProcess();

                string nm = currentProc.ProcessName;
                // Candidates are found by process name, then narrowed by Id and by the full path
                // of the main module, so only another copy of this same executable counts.
                System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(nm);
                foreach (System.Diagnostics.Process proc in procs)
                {
                    if (proc.Id != currentProc.Id)
                    {
                        if (proc.MainModule.FileName == currentProc.MainModule.FileName)
                        {
                            pairProc = proc;
                            break;
                        }
                    }
                }

                if (pairProc != null)
                {
                    //ウインドウが最小化されていた時はウインドウを元に戻す
                    if (JalsaLia.Util.Win32.Win32API.IsIconic(pairProc.MainWindowHandle))
                    {
                        // A minimized window is restored first so that bringing it to the front
                        // also makes it visible.
                        JalsaLia.Util.Win32.Win32API.ShowWindowAsync(
                            pairProc.MainWindowHandle,
                            JalsaLia.Util.Win32.Win32API.ShowWindowEnum.Restore);
                    }

                    //プロセスを実行しているプロセスを手前に運ぶ
                    result = JalsaLia.Util.Win32.Win32API.SetForegroundWindow(pairProc.MainWindowHandle);
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                //このメソッドでは例外が発生しても
                //処理を終了しないようにしている
            }
            // Any exception, for example when another process's MainModule cannot be read, leaves
            // result false, so the caller logs it.
            return result;
        }

        /// <summary>
        /// アプリケーションの終了処理ハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発行元</param>
        /// <param name="e">イベント情報</param>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (mSingleInstanceMutex != null)
                {
                    // Closing the handle lets a later launch create the mutex anew.
                    mSingleInstanceMutex.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// デスパッチャで未処理の例外が発生した場合のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //シングルインスタンスアプリ判別用ミューテックスの開放
            try
            {
                if (mSingleInstanceMutex != null)
                {
                    // The mutex is released before the message box, so a new instance can start
                    // while the error is still shown.
                    mSingleInstanceMutex.Close();
                }
            }
            catch { }

            //例外を出力する
            Exception ex = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            Log.Write(ex, "DispatcherUnhandledException", LogSeverity.Fatal);
            // Marking the exception handled stops WPF's default crash handling; the process then
            // exits directly with code 0 after the message is shown.
            e.Handled = true;

            System.Windows.MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Tokinetのログイン済みユーザを取得して返す
        /// </summary>
        private bool GetTokinetUser(Window owner, out string userId, out string userPassword)
        {
            try
            {
                // Supplies the authentication context with the last stored Tokinet user and
                // password.
                G2Bridge.Tokinet.DataModel.TokinetShinseiUserSafe.GetLastShinseiUserPassword(out userId, out userPassword);
                return true;
            }
            catch
            {
                // Out parameters must be set even on failure; the caller gets empty strings and
                // false.
                userId = string.Empty;
                userPassword = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Tokinetユーザー一覧表示
        /// </summary>
        private bool EditTokinetUser(Window owner)
        {
            try
            {
                Tokinet.OnlineShinsei.UI.ShinseiUsersList win = new Tokinet.OnlineShinsei.UI.ShinseiUsersList();
                Tokinet.OnlineShinsei.UI.ShinseiUsersListVM vm = new Tokinet.OnlineShinsei.UI.ShinseiUsersListVM(win);

                win.DataContext = vm;
                win.Owner = owner;

                // Only a dialog result of true counts as success; cancelling or closing returns
                // false.
                if (win.ShowDialog() == true)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user, then the callback reports false instead
                // of throwing.
                Log.Write(ex);
                MessageBox.Show(ex.Message);
            }

            return false;
        }
    }
}
