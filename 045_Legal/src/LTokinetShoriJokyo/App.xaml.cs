using System;
using System.Windows;
using System.ComponentModel;
using Legal.G2Bridge.LTokinetShoriJokyo;
using JalsaLia.Util.Logging;
using System.IO;
using Legal.G2Bridge.Tokinet.DataModel;

namespace LTokinetShoriJokyo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static JalsaLia.Util.Logging.ILog Log = Logger.GetLog(typeof(App));

        ShinseiAnkenJokyoShokaiEngine _engine;
        Legal.G2Bridge.LTokinetShoriJokyo.UI.ShokaiProgressWindow _mWin;
        string[] _appStartupArgs;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            _appStartupArgs = e.Args;

            //初期化（トラブル調査用エラーレポートライター）
            ShoriJokyoAppErrorReportWriter.Init();

            //起動時にバージョンチェック
#if !DEBUG
            try
            {
                if (KSManifest.CheckDataStoreVersion() == false)
                {
                    throw new Exception("データバージョンが更新されているため実行できません。");
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw;
            }
#endif

            //メインの処理を構築
            _engine = new ShinseiAnkenJokyoShokaiEngine();
            _engine.SessionFileName = string.Empty;//ガイダンスから渡される場合は空にする

            //パラメータチェック
            string cmdInterval = GetAppStartupArgValue("/Interval");
            if (!string.IsNullOrEmpty(cmdInterval))
            {
                try
                {
                    TimeSpan time;
                    if (TimeSpan.TryParse(cmdInterval, out time))
                    {
                        _engine.SetInterval(time);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex, "/Intervalが指定されていますが、不正な形式のため無視して実行します");
                }
            }

            string cmdTestSession = GetAppStartupArgValue("/TestSession");
            if (!string.IsNullOrEmpty(cmdTestSession))
            {
                _engine.TestSession = cmdTestSession;
            }

            string cmdSessionFile = GetAppStartupArgValue("/SessionFile");
            if (!string.IsNullOrEmpty(cmdSessionFile) && File.Exists(cmdSessionFile))
            {
                _engine.SessionFileName = cmdSessionFile;
            }

            //UI
            _mWin = new Legal.G2Bridge.LTokinetShoriJokyo.UI.ShokaiProgressWindow();
            _mWin.SetEngine(_engine);
            _mWin.Show();

            //バックグラウンドワーカー実行
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerAsync();
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _engine.Run();
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Write(e.Error);
            }

            try
            {
                if (string.IsNullOrEmpty(GetAppStartupArgValue("/Mihariban")))
                {
                    _mWin.ShowModalCoDialog();
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

            _mWin.Close();
            Shutdown();
        }


        /// <summary>
        /// アプケーション終了時
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            //トラブル調査用エラーレポートライター終了
            ShoriJokyoAppErrorReportWriter.Finish();
        }

        /// <summary>
        /// 例外をハンドルしたユーザー処理
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var exception = new Exception("未処理の例外が発生したため強制終了します。", e.Exception);

            //log
            Log.Write(exception,
                        "DispatcherUnhandledException",
                        LogSeverity.Error
                        );

            e.Handled = true;

            //トラブル調査用エラーレポートライターにメッセージを追加して終了
            ShoriJokyoAppErrorReportWriter.AddErrorMessage(exception.Message);
            ShoriJokyoAppErrorReportWriter.Finish();

            //ワーカスレッドが動いているせいか、プロセスが終わらないことがあるので、強制終了
            Environment.Exit(0);
        }

        #region パラメータ取得

        /// <summary>
        /// 引数の一覧を取得します
        /// </summary>
        private string[] AppStartupArgs
        {
            get { return _appStartupArgs; }
        }

        /// <summary>
        /// 引数の値を取得します
        /// </summary>
        private string GetAppStartupArgValue(string paramName)
        {
            if (AppStartupArgs != null)
            {
                foreach (var str in AppStartupArgs)
                {
                    if (str != null && str.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                    {
                        int index = str.IndexOf('=');
                        if (index > 0)
                        {
                            try
                            {
                                return str.Substring(index + 1);
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
