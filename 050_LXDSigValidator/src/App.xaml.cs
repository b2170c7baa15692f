/*
 * At startup this code merges a base theme into the application resources, and adds an XP theme on
 * older Windows NT versions. It then fetches the last applicant user password and key, and exits
 * with a message box if that fails. Next it loads the case options and runs signature validation
 * on the /TargetFile and /SessionFile command-line values before shutting down. Any unhandled
 * dispatcher exception is logged, shown to the user and ends the process.
 */
using JalsaLia.Util.Logging;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.Anken;
using Legal.XDsigValidator;
using System;
using System.Windows;

namespace LXDSigValidator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set at the start of startup, before any lookup through GetAppStartupArgValue reads it.
        /// </summary>
        private string[] _appStartupArgs;

        private static readonly ILog Log = Logger.GetLog(typeof(App));

        private void Application_Startup(object sender, StartupEventArgs e)
        {

            _appStartupArgs = e.Args;

            string version = string.Empty;

            const int ver600 = 600;

            var sysVer = GetSystemOSVersion();


            // 共通のリソース定義
            System.Windows.ResourceDictionary d = new System.Windows.ResourceDictionary();
            d.Source = new Uri("LXDSigValidator;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(d);

            // For example, Windows XP reports 5.1, which gives 501, so the XP theme is merged
            // after the base theme. Non-NT platforms give -1, which the > 0 check excludes.
            if (sysVer > 0 && sysVer < ver600)
            {
                System.Windows.ResourceDictionary d2 = new System.Windows.ResourceDictionary();
                d2.Source = new Uri("LXDSigValidator;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(d2);
            }

            // 申請ユーザパスワード取得	
            string password = string.Empty;
            string key = string.Empty;
            try
            {
                // The password and key obtained here are handed to ValidatorCtx below, so startup
                // stops here if they cannot be obtained.
                TokinetShinseiUserSafe.GetLastShinseiUserPassword(out password, out key);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "署名検証");
                System.Windows.Application.Current.Shutdown();
                return;
            }


            AnkenOption aOption = new AnkenOption();
            aOption.Load(AnkenOption.GetOptionFile());
            ValidatorCtx ctx = new ValidatorCtx(password, key);
            ctx.PrintFooter = aOption.PrintFooter;
            // A missing argument yields an empty string rather than null.
            ctx.DoValidate(GetAppStartupArgValue("/TargetFile"), GetAppStartupArgValue("/SessionFile"));
            System.Windows.Application.Current.Shutdown();
        }

        private string[] AppStartupArgs
        {
            get { return _appStartupArgs; }
        }

        /// <summary>
        /// コマンドライン引数を検索する
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private string GetAppStartupArgValue(string paramName)
        {
            foreach (string argument in _appStartupArgs)
            {
                // Matching is a case-insensitive prefix test. For example, "/targetfile=C:\a.xml"
                // matches "/TargetFile" and returns "C:\a.xml".
                if (argument != null && argument.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                {
                    int index = argument.IndexOf('=');
                    // An argument that matches but has no '=' is skipped, and the search moves on
                    // to the next argument.
                    if (index > 0)
                    {
                        try
                        {
                            var filePath = argument.Substring(index + 1);
                            return filePath;
                        }
                        catch
                        {
                        }
                        break;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Windows バージョン取得
        /// </summary>
        /// <returns></returns>
        private int GetSystemOSVersion()
        {
            var ret = -1;

            OperatingSystem os = System.Environment.OSVersion;

            //プラットフォーム情報を取得

            if (os.Platform == System.PlatformID.Win32NT)
            {
                // Encodes major and minor as one number, so 6.1 becomes 601 and 5.1 becomes 501.
                ret = os.Version.Major * 100 + os.Version.Minor;
            }

            return ret;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {

        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //プログラムを終了するしかないので、ログ出力後強制終了
            Exception ex = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            // The original exception is kept as the inner exception of the wrapper, so the log
            // records both the wrapper message and the cause.
            Log.Write(ex, "DispatcherUnhandledException", default(LogSeverity));
            //ハンドルしたことにする（これをしないと、他のハンドラが呼ばれて二重にエラー ダイアログが表示される）
            e.Handled = true;
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
            //ここで、プログラム終了。
 
            System.Environment.Exit(0);
        }
    }
}
