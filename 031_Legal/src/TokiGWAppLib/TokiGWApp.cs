/*
 * Prepares the application from its command line. It builds a session context from the /Folder=
 * and /SessionFileName= values and loads the session file. It then exposes through AppCtx the
 * automatic window context for an Auto action, and the browser launcher for any other action.
 */
namespace Legal.TokiGWAppLib {
    using System;
    using System.Windows;
    using Legal.FENROBEX.TokiGW2;
    using JalsaLia.Util.Logging;
    using JalsaLia.UI.Core.Util;
    using global::Legal.FENROBEX.Site;
    using global::Legal.MS.IE;
    using global::Legal.ToukiJouhouService.DataModel;

    public class TokiGWApp {
        private TokiGWAppCtx _appCtx;
        public TokiGWAppCtx AppCtx {
            get {
                return _appCtx;
            }
        }

        public void Init(string[] args) {
            WebBrowserControlSettings.CheckAndInit();
            if (args == null || args.Length < 1) {
                // An empty array keeps the argument lookup loop from failing on null.
                this._appStartupArgs = new string[0];
            }
            else {
                this._appStartupArgs = args;
            }

            // TokiGWAppCtxのオブジェクト生成
            var sessionCtx = new TokiGWSessionCtx();
            // This is empty when no /Folder argument exists. The session file name is then
            // combined with an empty folder and resolves against the current directory.
            sessionCtx.RootDirectory = this.GetAppStartupArgValue("/Folder");
            try {
                string name = this.GetAppStartupArgValue("/SessionFileName");
                if (!string.IsNullOrEmpty(name)) {
                    sessionCtx.SessionFileName = name;
                }
            }
            catch {
            }
            // Throws when the session file or its Request element is missing, and Init does not
            // catch it.
            sessionCtx.LoadSessionInfo();

            // TokiGWAppCtxのオブジェクトアサイン
            this._appCtx = null;
            switch (sessionCtx.ActionType) {
                case TokiGWAppActionType.Auto:
                    this._appCtx = new MOJOPS.TokiGWAutoCtx(sessionCtx);
                    break;
                case TokiGWAppActionType.IE:
                default:
                    this._appCtx = new TokiGWIERunner(sessionCtx);
                    break;
            }
        }

        private string[] _appStartupArgs;
        private string[] AppStartupArgs {
            get { return _appStartupArgs; }
        }
        /// <summary>
        /// Matches arguments by prefix, ignoring case, and returns the text after the first '='.
        /// For /Folder=C:\work the result is C:\work. The first matching argument that has an '='
        /// wins, and one without '=' is skipped. No match gives an empty string, never null.
        /// </summary>
        private string GetAppStartupArgValue(string paramName) {
            foreach (string arg in this._appStartupArgs) {
                if (arg != null && arg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase)) {
                    int ipos = arg.IndexOf('=');
                    if (ipos > 0) {
                        try {
                            return arg.Substring(ipos + 1);
                        }
                        catch {
                            break;
                        }
                    }
                }
            }
            return string.Empty;
        }

        #region Logging
        static ILog Log = Logger.GetLog(typeof(TokiGWApp));
        #endregion
    }
}
