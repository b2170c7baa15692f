/*
 * Reads EnvManifest.xml beside the assembly into an EnvManifest and checks each listed .NET
 * Framework entry against the registry. It then downloads and runs the installers for entries that
 * are missing. CheckEnv produces an EnvCheckResult whose TargetEnvs feed UpdateEnv. UpdateEnv
 * holds a named mutex while Install handles each entry in turn, collecting failures in
 * _dotnetEnvFails and setting _needRestart from installer exit codes. Progress and the final
 * outcome are reported through EnvUpdateEvent, and after a clean run the main application is
 * relaunched with the original startup arguments if any were given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;         

using System.Reflection;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics; 
using System.Threading; 
using Microsoft.Win32;

using JalsaLia.Util;
using JalsaLia.Util.Xml;
using Legal.Guardian.AppUpdate.Net;
using JalsaLia.Util.Logging;

namespace JalsaLia.Core.AppEnv
{
    /// <summary>
    /// .NET Frameworkの種類
    /// </summary>
    public enum DotnetType
    {
        Dotnet35,

        Dotnet40Full,

        Dotnet40Client,
                
        Dotnet45
    }

    /// <summary>
    /// 環境更新用マニフェストを保持するクラス
    /// </summary>
    public class EnvManifest
    {
        public EnvManifest()
        {
            DotnetEnvs = new List<DotnetEnv>();
        }

        /// <summary>
        /// Filled by EnvManifestLoader in file order; CheckEnv walks it in that order, which also
        /// becomes the install order.
        /// </summary>
        public List<DotnetEnv> DotnetEnvs
        {
            get;
            private set;
        }

        /// <summary>
        /// Full path made by combining the manifest folder with the file's AppExe value; ExecApp
        /// starts it.
        /// </summary>
        public string AppExe
        {
            get;
            set;
        }

        /// <summary>
        /// Joined to each InstallerExe by plain string concatenation, so it must end with its own
        /// separator.
        /// </summary>
        public string DotnetBaseUrl
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 一つの.NET Framework用設定情報
    /// </summary>
    public class DotnetEnv
    {
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// .NET Frameworkの種類
        /// 3.5, 4.0
        /// </summary>
        public DotnetType DotnetType
        {
            get;
            set;
        }

        /// <summary>
        /// Minimum service pack required; 0 or less means IsDotnetInstalled accepts any service
        /// pack level.
        /// </summary>
        public int DotnetSp
        {
            get;
            set;
        }

        /// <summary>
        /// Used both as the suffix of the download URL and as the local file name inside the cache
        /// folder.
        /// </summary>
        public string InstallerExe
        {
            get;
            set;
        }

        /// <summary>
        /// Passed to the installer process only when non-empty.
        /// </summary>
        public string InstallerArgs
        {
            get;
            set;
        }
    }

    public static class EnvManifestLoader
    {
        /// <summary>
        /// Uses the folder of the executing assembly, so the manifest is expected next to the
        /// assembly holding this code.
        /// </summary>
        public static EnvManifest Load()
        {
            string baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Load(baseDir);
        }

        public static EnvManifest Load(string folder)
        {
            EnvManifest manifest = new EnvManifest();
            string path = Path.Combine(folder, "EnvManifest.xml");
            // With no manifest file an empty manifest is returned, so CheckEnv finds nothing
            // missing and reports Status true.
            if (File.Exists(path))
            {
                XElement root = path.LoadByTransactStream();
                manifest.AppExe = Path.Combine(folder, root.GetStringValue("AppExe"));
                manifest.DotnetBaseUrl = root.GetStringValue("DotnetBaseUrl");

                // Once the file exists, a DotnetEnvs element is required; each of its child
                // elements becomes one DotnetEnv.
                XElement envs = root.Element("DotnetEnvs");
                foreach (XElement elem in envs.Elements())
                {
                    DotnetEnv env = new DotnetEnv();
                    env.Title = elem.GetStringValue("Title");
                    // Enum.Parse needs an exact member name such as Dotnet40Full and throws on
                    // anything else.
                    env.DotnetType = (DotnetType)Enum.Parse(typeof(DotnetType), elem.GetStringValue("DotnetType"));
                    // 0 is passed as the second argument, which under the sp <= 0 rule in
                    // EnvChecker means no service pack requirement.
                    env.DotnetSp = elem.GetInt32Value("DotnetSp", 0);
                    env.InstallerExe = elem.GetStringValue("InstallerExe");
                    env.InstallerArgs = elem.GetStringValue("InstallerArgs");
                    manifest.DotnetEnvs.Add(env);
                }
            }
            return manifest;
        }
    }

    /// <summary>
    /// 環境チェックのステータスを保持するクラス
    /// </summary>
    public class EnvCheckResult
    {
        /// <summary>
        /// Starts as OK with no targets. CheckEnv sets Status to false only when it adds a target,
        /// so Status false always comes with at least one entry in TargetEnvs.
        /// </summary>
        public EnvCheckResult()
        {
            Status = true;
            TargetEnvs = new List<DotnetEnv>();
        }

        /// <summary>
        /// 実行環境チェック結果のステータス(true=OK)
        /// </summary>
        public bool Status
        {
            get;
            set;
        }

        /// <summary>
        /// .NET Framework設定をもつList
        /// </summary>
        public List<DotnetEnv> TargetEnvs
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 環境更新処理中のイベントステータス
    /// </summary>
    public enum EnvUpdateEventType
    {
        /// <summary>
        /// 環境更新処理開始前を示すステータス
        /// </summary>
        Init,

        /// <summary>
        /// インストーラのダウンロード開始を示すステータス
        /// </summary>
        StartDownload,

        /// <summary>
        /// インストーラのインストール開始を示すステータス
        /// </summary>
        StartInstall,

        /// <summary>
        /// 環境更新処理が正常終了した事を示すステータス
        /// </summary>
        FinishedSucess,

        /// <summary>
        ///環境更新処理が異常終了した事を示すステータス 
        /// </summary>
        FinishedFail,

        /// <summary>
        /// 環境更新処理は終了したが再起動が必要な事を示すステータス
        /// </summary>
        FinishedNeedRestart,

        /// <summary>
        /// ユーザーが処理をキャンセルした事を示すステータス
        /// </summary>
        Canceled
    }

    /// <summary>
    /// 環境更新処理中のイベント引数
    /// </summary>
    public class EnvUpdateEventArgs : EventArgs
    {
        private EnvUpdateEventType _eventType;
        private string _message = string.Empty;

        public EnvUpdateEventArgs(EnvUpdateEventType eventType)
        {
            _eventType = eventType;
        }

        public EnvUpdateEventArgs(EnvUpdateEventType eventType, string message)
            : this(eventType)
        {
            _message = message;
        }

        /// <summary>
        /// 環境更新処理中のイベントステータスを取得する
        /// </summary>
        public EnvUpdateEventType EventType
        {
            get
            {
                return _eventType;
            }
        }

        /// <summary>
        /// 環境更新処理中に渡されたメッセージを取得する
        /// </summary>
        public string Messaage
        {
            get
            {
                return _message;
            }
        }
    }

    public class EnvUpdater
    {
        private static ILog Log = Logger.GetLog(typeof(EnvUpdater));
        /// <summary>
        /// Folder the installers are downloaded into; the args constructor sets it to the
        /// temp-based default from GetCacheDir.
        /// </summary>
        private string _cacheDir;
        private EnvManifest _manifest;
        /// <summary>
        /// Entries whose installer exited with a code other than 0, 3010 or 1641; cleared at the
        /// start of each UpdateEnv.
        /// </summary>
        private List<DotnetEnv> _dotnetEnvFails = new List<DotnetEnv>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="args">アプリケーションの起動引数</param>
        public EnvUpdater(string[] args)
        {
            SetAppStartupArgs(args);
            _cacheDir = GetCacheDir();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cacheDir"></param>
        public EnvUpdater(string cacheDir)
        {
            // This constructor leaves _appStartupArgs null, so GetAppStartArgs returns empty and
            // UpdateEnv does not relaunch the application.
            _cacheDir = cacheDir;
        }

        /// <summary>
        /// マニフェストファイルのデータを取得・設定する
        /// </summary>
        public EnvManifest Manifest
        {
            get
            {
                // Loaded lazily from the assembly folder on first access unless a manifest was
                // assigned earlier.
                if (_manifest == null)
                {
                    _manifest = EnvManifestLoader.Load();
                }
                return _manifest;
            }
            set
            {
                _manifest = value;
            }
        }

        /// <summary>
        /// 実行環境のチェックを行う
        /// </summary>
        /// <returns></returns>
        public EnvCheckResult CheckEnv()
        {
            EnvCheckResult result = new EnvCheckResult();
            EnvManifest manifest = this.Manifest;
            
            // An entry counts as missing only when IsDotnetInstalled fails for its own type and
            // service pack.
            foreach (DotnetEnv confFx in manifest.DotnetEnvs)
            {
                if (!EnvChecker.IsDotnetInstalled(confFx.DotnetType, confFx.DotnetSp))
                {
                    bool chk = true;
                    // Example: a Dotnet40Client entry with sp 0, no Client key, but Full with
                    // Install=1. Here chk becomes false and the entry is not targeted.
                    if (confFx.DotnetType == DotnetType.Dotnet40Client)
                    {
                        if (EnvChecker.IsDotnetInstalled(DotnetType.Dotnet40Full, confFx.DotnetSp))
                        {
                            chk = false;
                        }
                    }
                    if (chk)
                    {
                        result.TargetEnvs.Add(confFx);
                        result.Status = false;
                    }
                }
            }
            return result;
        }

        public event EventHandler<EnvUpdateEventArgs> EnvUpdateEvent;

        private void OnEnvUpdate(EnvUpdateEventArgs e)
        {
            // Copies the delegate to a local so an unsubscribe on another thread between the null
            // check and the call cannot leave it null.
            EventHandler<EnvUpdateEventArgs> handler = EnvUpdateEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 環境更新を行う
        /// </summary>
        /// <param name="checkResult">環境チェックの結果</param>
        public void UpdateEnv(EnvCheckResult checkResult)
        {
            // Nothing to install, so it returns without raising any event.
            if (checkResult.Status)
            {
                return;
            }

            _dotnetEnvFails.Clear();

            bool startNew;
            // The mutex is named machine-wide and requested as initially owned; startNew is false
            // when a mutex of that name already exists, for instance from another running update.
            using (Mutex eventMutex = new Mutex(true, "Legal.UpdateEnv", out startNew))
            {
                if (!startNew)
                {
                    // 二重起動を抑止する
                    OnEnvUpdate(new EnvUpdateEventArgs(EnvUpdateEventType.Canceled));
                    // The Canceled event is raised before throwing; EnvUpdaterVM then receives the
                    // exception as the worker's error.
                    throw new Exception("インストール中です。インストールが終了してからアプリケーションを起動してください。");
                }

                EnvManifest manifest = this.Manifest;
                // Installs run one after another. An exception from Install stops the loop and
                // leaves the using block, which disposes the mutex.
                foreach (DotnetEnv confFx in checkResult.TargetEnvs)
                {
                    Install(manifest.DotnetBaseUrl, confFx);
                }
            }

            // A restart request takes precedence: if any installer asked for a reboot, failures
            // from other entries are not reported.
            if (_needRestart)
            {
                OnEnvUpdate(new EnvUpdateEventArgs(EnvUpdateEventType.FinishedNeedRestart,
                    "インストールを完了するためWindowsを再起動する必要があります。" +
                    "すぐに再起動する場合は、起動中のアプリケーションをすべて終了し、「再起動」をクリックしてください。" +
                    "後で再起動する場合は、「閉じる」をクリックしてください。"));
            }
            else if (_dotnetEnvFails.Count > 0)
            {
                StringBuilder sb = new StringBuilder("インストールに失敗しました。\r\n\r\n");
                foreach (DotnetEnv confFx in _dotnetEnvFails)
                {
                    sb.Append(confFx.Title).AppendLine();
                }
                OnEnvUpdate(new EnvUpdateEventArgs(EnvUpdateEventType.FinishedFail, sb.ToString()));
            }
            else
            {
                OnEnvUpdate(new EnvUpdateEventArgs(EnvUpdateEventType.FinishedSucess, "インストールが終了しました。"));
                // The application is relaunched here only when startup arguments were passed in.
                if (!string.IsNullOrEmpty(GetAppStartArgs()))
                {
                    ExecApp();
                }
            }
        }

        public void ExecApp()
        {
            EnvManifest manifest = this.Manifest;
            try
            {
                // Start failures are caught and shown in a message box instead of reaching the
                // caller.
                Process process = new Process();
                process.StartInfo.FileName = manifest.AppExe;
                process.StartInfo.Arguments = GetAppStartArgs();
                process.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private string GetAppStartArgs()
        {
            if (_appStartupArgs == null)
            {
                return string.Empty;
            }

            // Each argument gets a leading space and is wrapped in double quotes when it contains
            // a space. For example, -a and my file give a space, -a, a space, and then my file in
            // quotes.
            StringBuilder options = new StringBuilder();
            foreach (string arg in _appStartupArgs)
            {
                options.Append(" ").Append(arg.Contains(" ") ? "\"" + arg + "\"" : arg);
            }
            return options.ToString();
        }

        string[] _appStartupArgs;

        private void SetAppStartupArgs(string[] args)
        {
            // Null or empty arguments become an empty array, so GetAppStartArgs then returns an
            // empty string.
            if (args == null || args.Length < 1)
            {
                _appStartupArgs = new string[0];
            }
            else
            {
                _appStartupArgs = args;
            }
        }

        #region WindowsRestart
        /// <summary>
        /// Windwosを再起動する。
        /// </summary>
        public void RestartWindows()
        {
            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.FileName = "shutdown.exe";
            // /r restarts and /t 0 sets no delay; the process starts without a window and is not
            // awaited.
            psInfo.Arguments = "/r /t 0";
            psInfo.UseShellExecute = false;
            psInfo.CreateNoWindow = true;

            Process.Start(psInfo);
        }
        #endregion

        private string GetCacheDir()
        {
            // Lives under the user's temp folder; Install also copies installers here when the
            // constructor was given a different folder.
            string localAppDir = System.IO.Path.GetTempPath();
            return System.IO.Path.Combine(localAppDir, @"Legal\EnvUpdater\DotnetInstaller");
        }

        /// <summary>
        /// Set by any installer returning 3010 or 1641; UpdateEnv checks it before the failure
        /// list.
        /// </summary>
        private bool _needRestart = false;

        private void Install(string baseUrl, DotnetEnv dotnetEnv)
        {
            string installerPath = Path.Combine(_cacheDir, dotnetEnv.InstallerExe);

            OnEnvUpdate(new EnvUpdateEventArgs(
                EnvUpdateEventType.StartDownload,
                dotnetEnv.Title + "のインストーラをダウンロード中です"));

            // Download errors are only logged, and the method goes on with whatever file is at
            // installerPath.
            try
            {
                using (UriConnection request = UriConnection.CreateUriConnection(baseUrl + dotnetEnv.InstallerExe))
                {
                    UriFileResourceUpdater uriFileUpdater = new UriFileResourceUpdater();
                    uriFileUpdater.DoUpdate(request, installerPath, false);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

            // GetFullPath normalises both paths so the same folder written differently compares
            // equal. When the folders differ, the installer is copied into the temp default,
            // overwriting any older copy, and runs from there.
            if (Path.GetFullPath(_cacheDir) != Path.GetFullPath(GetCacheDir()))
            {
                Directory.CreateDirectory(GetCacheDir());
                string path = Path.Combine(GetCacheDir(), dotnetEnv.InstallerExe);
                File.Copy(installerPath, path, true);
                installerPath = path;
            }

            OnEnvUpdate(new EnvUpdateEventArgs(
                EnvUpdateEventType.StartInstall,
                dotnetEnv.Title + "をインストールする準備をしています"));

            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = installerPath;
                    if (!string.IsNullOrEmpty(dotnetEnv.InstallerArgs))
                    {
                        process.StartInfo.Arguments = dotnetEnv.InstallerArgs;
                    }
                    process.Start();
                    // Blocks the calling thread until the installer exits, so entries never
                    // install in parallel.
                    process.WaitForExit();
                    // 3010, 1641: 再起動が必要 (Windows Installer の戻り値)
                    if (process.ExitCode == 3010 || process.ExitCode == 1641)
                    {
                        _needRestart = true;
                    }
                    else if (process.ExitCode != 0)
                    {
                        _dotnetEnvFails.Add(dotnetEnv);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to start or wait for the installer is logged and rethrown with the
                // entry title, which ends the remaining installs in UpdateEnv.
                Log.Write(ex);
                throw new Exception(dotnetEnv.Title + "のインストールが中断されました");
            }
        }
    }
}
