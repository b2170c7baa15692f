/*
 * Ties the WPF application lifetime to ModelManager: Startup runs before the main window is
 * created and shown, and Exit shuts it down. An unhandled dispatcher exception is shown to the
 * user, followed by shutdown and a forced exit with code -1.
 */
using System;
using System.Windows;
using Legal.FENROBEX.Tokinet.TestServer;
using Legal.FENROBEX.Tokinet.TestServer.UI;

namespace WelviVex
{
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    private void Application_Startup(object sender, StartupEventArgs e)
    {
      ModelManager.Startup();

      TokinetServerMainWindow winTSMain = new TokinetServerMainWindow();

      winTSMain.Show();
    }

    private void Application_Exit(object sender, ExitEventArgs e)
    {
      ModelManager.Shutdown();
    }

    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      // Process unhandled exception
      MessageBox.Show(e.Exception.Message, "未処理の例外検出：強制終了します");
      ModelManager.Shutdown();
      Environment.Exit( -1);
    }
  }
}
