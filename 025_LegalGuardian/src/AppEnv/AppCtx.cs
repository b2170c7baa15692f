/*
 * Keeps one process-wide application context. SetInstance builds an AppUpdateTargetEnv from the
 * executable path and wraps it, together with an exit callback, in the nested LGAppCtx, which
 * Instance then returns. Startup arguments stored through SetAppStartupArgs are read back by the
 * static helpers, which pick out name=value pairs and test the /Context value for the boot modes.
 * A restart takes two steps: DoReboot sets a flag and calls the exit callback, and the host's exit
 * handler then sees InRebootProcess and calls OnStartRebootProcess, which launches the startup
 * executable named in the kit manifest.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Windows;

using JalsaLia.Util.Logging;
using Legal.Guardian.AppUpdate;

namespace Legal.Guardian.AppEnv
{
    /// <summary>
    /// AppStartupモジュール 向けのアプリケーション コンテキストクラス
    /// </summary>
    public class AppCtx
    {
        static ILog Log = Logger.GetLog(typeof(AppCtx));
        /// <summary>
        /// Null until SetInstance runs, so Instance returns null before then; GetAppStartupArgValue
        /// swallows the resulting exception and returns an empty string.
        /// </summary>
        static IAppCtx _instance = null;

        public const string CMDL_RTSettings = "/RTSettings";
        public const string CMDL_VUPFrom = "/VUPFrom";
        /// <summary>
        /// Argument name read by IsG2Boot and IsVupReboot. The three values below are compared with
        /// its value, and OnVupRebootG2Boot counts as both boot modes.
        /// </summary>
        public const string CMDL_Context = "/Context";
        public const string CMDL_V_OnG2Boot = "OnG2Boot";
        public const string CMDL_V_OnVupReboot = "OnVupReboot";
        public const string CMDL_V_OnVupRebootG2Boot = "OnVupRebootG2Boot";

        public delegate void DoAppExitCallback();

        public static IAppCtx Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Only the first call has any effect; later calls keep the existing context and ignore
        /// both arguments. If deriving paths from exePath fails, the failure is logged and the
        /// context is still created, holding whatever paths were set before the failure (empty
        /// strings by default).
        /// </summary>
        public static void SetInstance(string exePath, DoAppExitCallback exitcb)
        {
            if (_instance == null)
            {
                var env = new AppUpdateTargetEnv();
                try
                {
                    env.InitByCurExecutable(exePath);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }

                var inst = new LGAppCtx(env, exitcb);
                _instance = inst;
            }
        }

        /// <summary>
        /// The IAppCtx implementation handed out by Instance. It owns the target environment and
        /// the exit callback, and keeps the reboot flag and startup arguments for the life of the
        /// process.
        /// </summary>
        class LGAppCtx : IAppCtx
        {
            static ILog Log = Logger.GetLog(typeof(LGAppCtx));

            AppUpdateTargetEnv appEnv;
            DoAppExitCallback exitcb;
            WebAppFeed feed;
            /// <summary>
            /// Set only by DoReboot and never cleared, so once a reboot is requested the exit
            /// handler treats the shutdown as a restart.
            /// </summary>
            bool inRebootProc;

            /// <summary>
            /// Null until SetAppStartupArgs is called.
            /// </summary>
            string[] _appStartupArgs;

            public LGAppCtx(AppUpdateTargetEnv appEnv, DoAppExitCallback exitcb)
            {
                // The environment is required. exitcb may be null, in which case DoAppExit does
                // nothing.
                if (appEnv == null)
                {
                    throw new ArgumentNullException("appEnv");
                }
                this.appEnv = appEnv;
                this.exitcb = exitcb;
            }

            void InitModels()
            {
            }



            #region IAppStartupEnv メンバ

            public AppUpdateTargetEnv CurrentAppEnv
            {
                get { return this.appEnv; }
            }

            public WebAppFeed WebAppFeed
            {
                get
                {
                    // Created from the current environment on first access and reused on every
                    // later access.
                    if (feed == null)
                    {
                        feed = new WebAppFeed(this.appEnv);
                    }
                    return feed;
                }
            }

            public void DoAppExit()
            {
                if (exitcb != null)
                {
                    exitcb.Invoke();
                }
            }

            /// <summary>
            /// アプリ再起動処理を実行します
            /// </summary>
            public void DoReboot()
            {
                // The flag must be set before the exit callback runs, because the host's exit
                // handler reads InRebootProcess during shutdown to decide whether to launch the
                // restart.
                inRebootProc = true;
                DoAppExit();
            }

            /// <summary>
            /// 現在、リブート処理実行中かどうかを示します
            /// DoRebootでtrueになります
            /// </summary>
            public bool InRebootProcess
            {
                get { return inRebootProc; }
            }

            /// <summary>
            /// Starts the next startup executable as a separate process. Any failure, including a
            /// missing AppStartup value, is logged and not rethrown, so the app then exits without
            /// restarting.
            /// </summary>
            public void OnStartRebootProcess()
            {
                //次に起動するAppStartupの情報を取ります。
                //通常、現在の環境のKitManifestで定義されたもの
                //になります。
                try
                {
                    // Takes the manifest committed by CommitUpdate when there is one, otherwise
                    // the current kit's. The executable path is the AppStartup folder combined
                    // with the Launcher value.
                    var newStartupVal = this.CurrentAppEnv.GetAppStartupForReboot();
                    if (newStartupVal == null)
                    {
                        throw new Exception("AppStartValueが得られないので、リブート処理ができません");
                    }
                    string newStarupDir = CurrentAppEnv.AppStartupDirFullPath;
                    string startupEXEPath = Path.Combine(newStarupDir, newStartupVal.Launcher.StringValue);
                    string cmdL = string.Empty;
                    // For example, RebootCommandLine "abc" becomes the single argument string
                    // "/cmd=abc". The value is appended as is, without quoting; when it is null or
                    // empty, no arguments are passed.
                    if (string.IsNullOrEmpty(RebootCommandLine) == false)
                    {
                        var sbCmdL = new StringBuilder();
                        sbCmdL.Append("/cmd=");
                        sbCmdL.Append(RebootCommandLine);
                        cmdL = sbCmdL.ToString();
                    }

                    var proc = new Process();
                    proc.StartInfo.FileName = startupEXEPath;
                    if (string.IsNullOrEmpty(cmdL) == false)
                    {
                        proc.StartInfo.Arguments = cmdL;
                    }
                    if (string.IsNullOrEmpty(newStarupDir) == false)
                    {
                        proc.StartInfo.WorkingDirectory = newStarupDir;
                    }
                    proc.StartInfo.UseShellExecute = false;
                    proc.Start();
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }

            public void InitializeApp(bool bCreateDataSotre)
            {
                InitModels();
            }

            public void OnAppShutdown()
            {
            }

            public string RebootCommandLine { get; set; }

            public string[] AppStartupArgs
            {
                get { return this._appStartupArgs; }
            }

            public void SetAppStartupArgs(string[] args)
            {
                // Null or empty input is stored as an empty array, so AppStartupArgs is non-null
                // after any call.
                if (args == null || args.Length < 1)
                {
                    this._appStartupArgs = new string[0];
                    return;
                }
                this._appStartupArgs = args;
            }

            #endregion
        }

        #region helper methods


        /// <summary>
        /// Returns the text after the first '=' of the first argument that starts with argName,
        /// ignoring case. For example, with "/Context=OnG2Boot" and argName "/Context", the '=' is
        /// at index 8 and the result is "OnG2Boot". Returns an empty string when nothing matches.
        /// </summary>
        public static string GetAppStartupArgValue(string argName)
        {
            try
            {
                foreach (string arg in Instance.AppStartupArgs)
                {
                    // This is a prefix match, so an argument such as "/ContextX=1" also matches
                    // "/Context".
                    if (arg != null && arg.StartsWith(argName, StringComparison.OrdinalIgnoreCase))
                    {
                        int i = arg.IndexOf('=');
                        // An argument with no '=' after its first character is skipped, and the
                        // search moves on to the next argument.
                        if (i > 0)
                        {
                            return arg.Substring(i + 1);
                        }
                    }
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// 起動引数の値が、指定された値と一致するかどうか
        /// </summary>
        /// <param name="argName"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        public static bool MatchAppStartupArgValue(string argName, string argValue)
        {
            // Compares ignoring case. A missing argument compares as an empty string, and a null
            // argValue throws inside the try block, which gives false.
            try
            {
                string v = GetAppStartupArgValue(argName);
                return argValue.Equals(v, StringComparison.OrdinalIgnoreCase);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// G2起動されたかどうか
        /// </summary>
        public static bool IsG2Boot
        {
            get
            {
                // True when /Context is OnG2Boot or OnVupRebootG2Boot.
                if (MatchAppStartupArgValue(CMDL_Context, CMDL_V_OnG2Boot) || MatchAppStartupArgValue(CMDL_Context, CMDL_V_OnVupRebootG2Boot))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// VUPの再起動かどうか
        /// </summary>
        public static bool IsVupReboot
        {
            get
            {
                // True when /Context is OnVupReboot or OnVupRebootG2Boot.
                if (MatchAppStartupArgValue(CMDL_Context, CMDL_V_OnVupReboot) || MatchAppStartupArgValue(CMDL_Context, CMDL_V_OnVupRebootG2Boot))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
