/*
 * Hosts the startup process. A named mutex keeps a second instance from running, AppCtx is set up
 * with this executable's path and an exit handler, and the startup wizard is shown modally.
 * Shutdown is explicit, and the exit handler closes the context, releases the mutex and, if a
 * reboot was requested, launches the next startup executable. Unhandled UI exceptions are logged
 * and shown, then the process ends with code -1.
 */
using System;
using System.Reflection;
using System.Windows;

using JalsaLia.Util.Logging;
using Legal.Guardian.AppEnv;
using Legal.Guardian.UI.Startup;

namespace SolviRio
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
    {
        static ILog Log = Logger.GetLog(typeof(App));
        static System.Threading.Mutex mSingleInstanceMutex = null;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Log.Write(LogSeverity.Debug, "Application_Startup");

            bool bCreatedNew;
            // The mutex is requested as initially owned; createdNew is false when another process
            // already holds one with this name.
            mSingleInstanceMutex = new System.Threading.Mutex(true, "Legal.SolviRio", out bCreatedNew);
            if (!bCreatedNew)
            {
                Log.Write(LogSeverity.Warn, "Mutexの作成に失敗しました。既に起動している可能性があります。");
                Environment.Exit(-1);
            }

            // The executable's location decides the kit folder and the AppStartup folder used by
            // the update environment.
            AppCtx.SetInstance(Assembly.GetExecutingAssembly().Location, DoAppExitHandler);
            AppCtx.Instance.SetAppStartupArgs(e.Args);

            // MainWindowを指定しない場合、
            // 通常では最初にモーダル表示されたWindowも終了したと判定されてしまう。
            // したがってそれを防止するために ShutdownMode に OnExplicitShutdown をセットし、
            // 明示的なシャットダウンを図る。
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            //今回はStartupWizardを使用する
            var dlg = new StartupWizardDialog();
            // Blocks until the wizard closes; a reboot requested inside it shuts the app down
            // through DoAppExitHandler.
            dlg.ShowDialog();

            Shutdown(); // ホストを介して、Windowsシャットダウンに伴いシャットダウン起動した場合において、シャットダウンするために必要
        }

        //AppCtx から呼ばれるアプリケーション終了処理ハンドラー
        void DoAppExitHandler()
        {
            // Called by AppCtx.DoAppExit and DoReboot; the Exit event below runs as part of this
            // shutdown.
            Application.Current.Shutdown();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                AppCtx.Instance.OnAppShutdown();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
            try
            {
                // The mutex is released before the restart is launched, so this process no longer
                // holds it when the next instance runs its check.
                if (mSingleInstanceMutex != null)
                {
                    mSingleInstanceMutex.Close();
                }
            }
            catch (Exception ex2)
            {
                Log.Write(ex2);
            }

            Log.Write(LogSeverity.Debug, "Application_Exit");

            if (AppCtx.Instance.InRebootProcess)
            {
                AppCtx.Instance.OnStartRebootProcess();
            }
        }


        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var exEx = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
            Log.Write(exEx, "DispatcherUnhandledException", LogSeverity.Fatal);
            // Marking the exception handled stops the default crash handling; the process then
            // ends through Environment.Exit after the message box is closed.
            e.Handled = true;
            MessageBox.Show(exEx.Message, "AppUpdater", MessageBoxButton.OK, MessageBoxImage.Error);
            try
            {
                if (mSingleInstanceMutex != null)
                {
                    mSingleInstanceMutex.Close();
                }
            }
            catch
            {
            }
            Environment.Exit(-1);
        }
    }
}
