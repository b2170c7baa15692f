/*
 * Handles the WPF application's lifecycle events: at startup the command-line arguments are passed
 * to AnkenSubmitStartup and run; an unhandled UI-thread exception is wrapped, logged as an error,
 * shown to the user, and ends the process.
 */
using System;
using System.Windows;
using Legal.G2Bridge;
using Legal.G2Bridge.LTokinetSubmit;

namespace LTokinetSubmit
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AnkenSubmitStartup startup = new AnkenSubmitStartup(e.Args);
            startup.Startup();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {

        }

        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(App));

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // 未処理の例外の場合はログを残す
            Exception approval = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            // The original exception is kept as the inner exception, so the log keeps its details.
            Log.Write(approval, "DispatcherUnhandledException", JalsaLia.Util.Logging.LogSeverity.Error);
            // エラーボックスを表示　
            e.Handled = true;
            MessageBox.Show(approval.Message, "", MessageBoxButton.OK,MessageBoxImage.Hand);
            // 強制終了
            Environment.Exit(0);
        }
    }
}
