/*
 * Starts the WPF application in one of two modes chosen from the command-line arguments. A base
 * theme is always merged first, with an extra theme added on older NT versions. A "/Import"
 * argument runs the PDF importer and ends the process. Otherwise the kit version check must pass
 * before the navigator is initialized and its main window shown. Initialization failures are
 * shown, logged and end in Shutdown, while unhandled dispatcher exceptions are logged as fatal and
 * exit the process.
 */
using System;
using System.Windows;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2ENV;

namespace LTJSNaviApp
{
  /// <summary>
  /// App.xaml の相互作用ロジック
  /// </summary>
  public partial class App : Application
  {
    private static ILog Log = Logger.GetLog(typeof(App));

    private void Application_Startup(object sender, StartupEventArgs e)
    {
      string msg = string.Empty;

      int osInt = this.GetSystemOSVersion();

      // リソース読込（XPのフォント周りのバグの対処）
      System.Windows.ResourceDictionary dic = new System.Windows.ResourceDictionary();
      dic.Source = new Uri("LTJSNaviApp;component/Theme/ThemeBase.xaml", UriKind.RelativeOrAbsolute);
      System.Windows.Application.Current.Resources.MergedDictionaries.Add(dic);
      // osInt is major*100+minor, so Windows XP (5.1) gives 501 and gets the extra dictionary,
      // while -1 from a non-NT platform fails the > 0 test.
      if (osInt > 0 && osInt < 600)
      {
        System.Windows.ResourceDictionary dic2 = new System.Windows.ResourceDictionary();
        dic2.Source = new Uri("LTJSNaviApp;component/Theme/ThemeXP.xaml", UriKind.RelativeOrAbsolute);
        System.Windows.Application.Current.Resources.MergedDictionaries.Add(dic2);
      }

      // インポーターアプリとして起動
      if (this.IsImport(e.Args))
      {
        var app = new Legal.TJSPDFImporter.TJSPDFImporterApp();
        try
        {
          // If Init throws, the importer never runs.
          app.Init(e.Args);
        }
        catch (Exception ex)
        {
          MessageBox.Show("エラー：" + ex.Message);
          Log.Write(ex);
          this.Shutdown();
          return;
        }

        app.RunApp();
        // Exit ends the process as soon as RunApp returns, so the importer path never reaches the
        // version check or the navigator.
        Environment.Exit(0);
        return;
      }

      // 登記情報提供サービスの接続バージョンチェック
      if (this.CheckKitVersion() == false)
      {
        // Checked before the navigator is created, so a rejected version stops startup without
        // initializing it.
        msg = "登記情報提供サービスの仕様変更により、現在のバージョンでは本機能をご利用できません。\r\n本機能をご利用される場合は、バージョンアップをお願い致します。";
        MessageBox.Show(msg, "登記情報取得");
        Shutdown();
        return;
      }

      // ナビゲーターアプリとして起動
      Legal.TJSNavigator.TJSNavigatorApp tjsNavigatorApp = new Legal.TJSNavigator.TJSNavigatorApp();
      try
      {
        tjsNavigatorApp.Init(e.Args);
      }
      catch (Legal.TJSNavigator.CancelException)
      {
        // A cancel from Init closes quietly, with no message or log entry.
        Shutdown();
        return;
      }
      catch (Exception ex)
      {
        MessageBox.Show("エラー：" + ex.Message);
        Log.Write(ex);
        Shutdown();
        return;
      }

      Log.Write(LogSeverity.Info, "メインウィンドウ生成");
      // Read only after Init returned without throwing.
      var mainWindow = tjsNavigatorApp.AppCtx.MainWindow;

      Log.Write(LogSeverity.Info, "メインウィンドウ表示");
      mainWindow.Show();
    }

    // OSバージョン取得
    private int GetSystemOSVersion()
    {
      int osInt = -1;
      OperatingSystem os = Environment.OSVersion;
      if (os.Platform == PlatformID.Win32NT)
        osInt = os.Version.Major * 100 + os.Version.Minor;

      return osInt;
    }

    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      var ex = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);
      Log.Write(ex, "DispatcherUnhandledException", LogSeverity.Fatal);
      // Marking it handled stops WPF's default handling, so the message box appears before Exit
      // ends the process with code 0.
      e.Handled = true;

      MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
      Environment.Exit(0);
    }

    // インポートを行う場合はTrue
    private bool IsImport(string[] args)
    {
      foreach (var arg in args)
      {
        // The match ignores case, so "/import" also selects importer mode, and null entries are
        // skipped.
        if (arg != null && arg.Equals("/Import", StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }

      return false;
    }

    // パスワード変更を行う場合はTrue
    private bool IsChangePassword(string[] args)
    {
      foreach (var arg in args)
      {
        if (arg != null && arg.Equals("/ChangePassword", StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }

      return false;
    }

    //システラ＋判定
    public bool IsSirusuPlus()
    {
      return LglTopicsService.Instance.IsNikon;
    }

    /// <summary>
    /// IGR仕様変更チェック
    /// </summary>
    /// <returns></returns>
    public bool CheckKitVersion()
    {
      string AppID = LglTopicsService.Instance.AppID;
      // Version throws if PSVersion is not a valid version string, and that exception propagates
      // out of Startup.
      Version V = new Version(LglTopicsService.Instance.PSVersion);

      // Version compares component-wise, so "9.03.00" equals 9.3.0. QUABEVIK is rejected at 9.3.0 or
      // below and at exactly 10.0.0; AKIRA at 7.2.0 or below.
      switch (AppID)
      {
        case "QUABEVIK":
          Version TC = new Version("9.03.00");
          Version TE = new Version("10.00.00");
          // For example, 9.3.1 and 10.0.1 pass, but 10.0.0 is rejected.
          if (V <= TC ||
              V == TE)
            return false;
          break;
        case "AKIRA":
          Version AE = new Version("7.02.00");
          if (V <= AE)
            return false;
          break;
      }

      // Any other AppID passes without a version comparison.
      return true;
    }
  }
}
