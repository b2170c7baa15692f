/*
 * Starts a WPF application by creating a TokiGWApp, initializing it with the command-line
 * arguments, then running its execution context. The app shuts down when initialization throws,
 * when no context is returned, or when the context is not a message-loop app. Unhandled dispatcher
 * exceptions are logged, shown to the user, and end the process.
 */
using JalsaLia.Util.Logging;
using Legal.TokiGWAppLib;
using System;
using System.Windows;

namespace LTokiGWApp
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private static ILog Log = Logger.GetLog(typeof(App));

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Declared outside the try so the instance stays in scope after initialization.
            TokiGWApp tokiGWApp = new TokiGWApp();
            try
            {
                /* 初期化 */
                tokiGWApp.Init(e.Args);
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラー：" + ex.Message);
                Log.Write(ex);
                Shutdown();
                // The return keeps a failed initialization from reaching Run.
                return;
            }

            /** 実行コンテキストを得る **/
            TokiGWAppCtx appCtx = tokiGWApp.AppCtx;
            if (appCtx == null)
            {
                string msg = "エラー：実行コンテキストが得られませんでした";
                MessageBox.Show(msg);
                Log.Write(LogSeverity.Error, msg);
                Shutdown();
                return;
            }

            /** 起動 **/
            appCtx.Run();

            // A message-loop context is left running on the WPF dispatcher after startup returns.
            if (!appCtx.IsMessageLoopTypeApp)
            {
                Shutdown();
            }
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var exception = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);

            Log.Write(exception, "DispatcherUnhandledException", LogSeverity.Error);

            // Marking the exception handled suppresses WPF's default crash handling.
            e.Handled = true;

            System.Windows.MessageBox.Show(exception.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);

            // Runs only after the user dismisses the modal message box.
            Environment.Exit(0);
        }
    }
}
