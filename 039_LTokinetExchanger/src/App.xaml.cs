/*
 * Runs one command-line action at startup and then shuts the application down. Startup keeps the
 * arguments, creates a fresh work folder under the temp path, initializes
 * G2TokinetResourceManager, and chooses a branch from the /Action value. Each branch reads further
 * "/Name=value" arguments through GetAppStartupArgValue. A branch that completes sets _exitCode,
 * which Application_Exit passes to the process after deleting the work folder. A branch that
 * throws, a Load result below zero, or an unknown or missing action leaves _exitCode at -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using Legal.Tokinet.Exchanger.DataModel.Exchange;
using Legal.G2Bridge.Tokinet.DataModel;

namespace LTokinetExchanger
{
    /// <summary>
    /// アプリケーションでのイベントの処理、使用する外部リソースの定義を行うクラス
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// ロガーインスタンスを保持します。
        /// </summary>
        static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(App));
        
        /// <summary>
        /// アプリケーションへ指定されたコマンドライン文字列を保持します。
        /// </summary>
        string[] _appStartupArgs;

        /// <summary>
        /// 　処理終了コードを保持します。
        /// </summary>
        Int32 _exitCode = -1;

        /// <summary>
        /// テンポラリファイルの作業フォルダ
        /// </summary>
        string _workDir = string.Empty;

        /// <summary>
        /// 　アプリケーション開始時のメイン処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //　スタートアップ時のパラメータを保持
            string[] a = e.Args;
            // Null or empty e.Args becomes an empty array, so GetAppStartupArgValue can loop over
            // it without a null check.
            if (a == null || a.Length <1)
            {
                this._appStartupArgs = new string[0];
            }
            else
            {
                this._appStartupArgs = a;
            }

            // 一時作業フォルダを作成する。
            CreateWorkDir();

            // This call runs before the try block, so the catch below does not cover it.
            G2TokinetResourceManager.Init();

            try
            {
                //　指定されたアクション名に合わせて処理を実行
                switch (GetAppStartupArgValue("/Action").ToLower())
                {
                    case "olankenexport":
                        var exporter = new Legal.Tokinet.Exchanger.DataModel.ExportRequestCtx();
                        exporter.WorkPath = GetAppStartupArgValue("/WorkDir");
                        exporter.SessionFile = GetAppStartupArgValue("/SessionFile");
                        // The export context also gets this run's local work folder; the import
                        // context below is not given one.
                        exporter.LocalWorkDir = _workDir;
                        // A negative Load result skips Run and Save and keeps -1; otherwise the
                        // value Save returns becomes the exit code.
                        if (exporter.Load() < 0)
                            break;
                        exporter.Run();
                        _exitCode = exporter.Save();
                        break;
                    case "olankenimport":
                        var importer = new Legal.Tokinet.Exchanger.DataModel.ImportRequestCtx();
                        importer.WorkDir = GetAppStartupArgValue("/WorkDir");
                        importer.SessionFile = GetAppStartupArgValue("/SessionFile");
                        if (importer.Load() < 0)
                            break;
                        importer.Run();
                        _exitCode = importer.Save();
                        break;
                    case "olshikibetsuexport":
                        var workPath = GetAppStartupArgValue("/WorkPath");
                        // GetFiles throws on an empty or missing path, and the outer catch handles
                        // it. Each entry is rebuilt from workPath and the file name, then
                        // lowercased. For example, "/WorkPath=C:\W" with "C:\W\A.XML" adds
                        // "c:\w\a.xml".
                        var files = Directory.GetFiles(workPath);
                        var shikibetsuExporter = new ShikibetsuExporter();
                        shikibetsuExporter.ShikibetsuList = new List<string>();
                        shikibetsuExporter.KubunStyle = ShoriJokyoKubunStyle.Sequence;
                        foreach (var file in files)
                        {
                            shikibetsuExporter.ShikibetsuList.Add(Path.Combine(workPath, Path.GetFileName(file)).ToLower());
                        }
                        shikibetsuExporter.CategoryID = (GetAppStartupArgValue("/DocsetID"));
                        // The file list was taken before this line, so it includes an export.zip
                        // only if one was already in the folder.
                        shikibetsuExporter.OutputZipPath = Path.Combine(workPath, "export.zip");
                        shikibetsuExporter.Run();
                        // Zero is set whenever Run returns without throwing.
                        _exitCode = 0;
                        break;
                  
                    case "olshintakuimport":
                        // Both Shintaku branches fill an ExportManager from the same four
                        // arguments. This inner catch logs the error and keeps the exit code at
                        // -1, so the outer catch is not reached.
                        try
                        {
                            var manager = new Legal.Tokinet.Exchanger.Shintaku.ExportManager();
                            manager.Work = GetAppStartupArgValue("/Work");
                            manager.Result = GetAppStartupArgValue("/Result");
                            manager.SaveAs = GetAppStartupArgValue("/SaveAs");
                            manager.Args = GetAppStartupArgValue("/Args");
                            manager.CreateImport();
                            _exitCode = 0;
                        }
                        catch(Exception ex)
                        {
                            Log.Write(ex, "信託目録の取込中にエラーが発生しました。");
                        }
                        break;
                    case "olshintakuexport":
                        try
                        {
                            var manager = new Legal.Tokinet.Exchanger.Shintaku.ExportManager();
                            manager.Work = GetAppStartupArgValue("/Work");
                            manager.Result = GetAppStartupArgValue("/Result");
                            manager.SaveAs = GetAppStartupArgValue("/SaveAs");
                            manager.Args = GetAppStartupArgValue("/Args");
                            // Only the export branch sets this fixed output name before calling
                            // CreateExport.
                            manager.FileName = "export.zip";
                            manager.CreateExport();
                            _exitCode = 0;
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex, "信託目録の出力中にエラーが発生しました。");
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // After logging, control still reaches Shutdown, so the process exits with
                // whatever _exitCode holds.
                Log.Write(ex);
            }
            //アプリケーションを終了
            this.Shutdown();
        }

        /// <summary>
        /// アプリケーションへ指定されたコマンドライン文字列を取得します。
        /// </summary>
        private string[] AppStartupArgs
        {
            get { return this._appStartupArgs; }
        }

        /// <summary>
        /// アプリケーションへ指定されたコマンドライン文字列のうち、指定したパラメータの値を返し、見つからない場合は空文字列を返します。
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private string GetAppStartupArgValue(string paramName)
        {
            // The first argument that starts with paramName, ignoring case, is the one used.
            // Because the match is by prefix, "/Work" is also matched by an earlier "/WorkDir=x".
            foreach (var arg in this._appStartupArgs)
            {
                if (arg != null && arg.StartsWith(paramName, System.StringComparison.OrdinalIgnoreCase))
                {
                    //　パラメータの値部分を取得して返す
                    int index = arg.IndexOf('=');
                    // An argument with no '=' or with '=' first is skipped and the search goes on.
                    // A trailing '=' gives an empty value, so "/SaveAs=" returns "".
                    if (0 < index)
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
        /// Removes the whole ExchangerWork root left by earlier runs; any failure there is ignored.
        /// It then creates a subfolder named by a 32-hex-digit GUID and stores its path in
        /// _workDir. CreateDirectory builds any missing parent folders, so the subfolder is created
        /// even when the root was not recreated.
        /// </summary>
        private void CreateWorkDir()
        {
            // 一時作業フォルダの配下にあるものをすべて削除する。
            string wkRootPath = Path.Combine(Path.GetTempPath(), @"Legal\LTApps\ExchangerWork");

            if (System.IO.Directory.Exists(wkRootPath))
            {
                try
                {
                    System.IO.Directory.Delete(wkRootPath, true);
                    System.IO.Directory.CreateDirectory(wkRootPath);
                }
                catch
                {

                }
            }

            string wkPath = Path.Combine(wkRootPath, Guid.NewGuid().ToString("N"));

            // 作業フォルダを作成する。
            Directory.CreateDirectory(wkPath);

            _workDir = wkPath;

        }
        private void RemoveWorkDir()
        {
            // ワークファイルを削除する。
            if (Directory.Exists(_workDir))
            {
                // The delete is recursive, and any exception it raises is not caught in this
                // method.
                Directory.Delete(_workDir, true);
            }
        }

        // 未処理の例外
        void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Application_Exit runs RemoveWorkDir again; the Exists check makes that second call
            // do nothing.
            RemoveWorkDir();
            this.Shutdown(-1);
        }

        void Application_Exit(object sender, ExitEventArgs e)
        {
            RemoveWorkDir();
            // This replaces the code given to Shutdown, including the -1 from the
            // unhandled-exception handler, with _exitCode.
            e.ApplicationExitCode = _exitCode;
        }
    }
}
