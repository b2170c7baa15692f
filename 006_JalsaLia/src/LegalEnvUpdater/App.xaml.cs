/*
 * Entry point for the updater. It checks the environment using the command-line arguments and
 * starts the main application directly when nothing is missing. Otherwise it shows
 * EnvUpdaterWindow modally with an EnvUpdaterVM. Unhandled dispatcher exceptions are logged,
 * shown, and then end the process.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using JalsaLia.Util.Logging;
using JalsaLia.UI.AppEnv;
using JalsaLia.Core.AppEnv;

namespace LegalEnvUpdater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 開始時の処理
        /// </summary>
        /// <param name="sender">イベント発行source</param>
        /// <param name="e">イベント引数</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            EnvUpdater ud = new EnvUpdater(e.Args);
            EnvCheckResult result = ud.CheckEnv();
            if (result.Status)
            {
                ud.ExecApp();
            }
            else
            {
                EnvUpdaterWindow updaterWindow = new EnvUpdaterWindow();
                EnvUpdaterVM vm = new EnvUpdaterVM(ud, result);
                updaterWindow.DataContext = vm;
                // ShowDialog blocks until the window closes, so Shutdown runs only after the user
                // has finished with it.
                updaterWindow.ShowDialog();
            }
            Current.Shutdown();
        }

        // ロガー取得
        private static ILog Log = Logger.GetLog(typeof(App));

        /// <summary>
        /// 未処理の例外が発生したときの処理
        /// </summary>
        /// <param name="sender">イベント発行source</param>
        /// <param name="e">イベント引数</param>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ue = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            Log.Write(ue, "DispatcherUnhandledException", LogSeverity.Error);
            // Handled stops WPF's default crash handling; the message is shown, and then
            // Environment.Exit ends the process with code -1.
            e.Handled = true;
            MessageBox.Show(ue.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            Environment.Exit(-1);
        }
    }
}
