/*
 * Sets up a PDF import run from command-line arguments of the form /Name=value. It reads the
 * session folder location and session file name, then picks the Fudousan or Syougyou import
 * context from the session's ServiceKubun. RunApp hands control to that context's RunImporter, and
 * Init must be called before RunApp or AppCtx.
 */
using System;
using Legal.ToukiJouhouService.DataModel;
using Legal.TJSPDFImporter.Fudousan;
using Legal.TJSPDFImporter.Syougyou;
using JalsaLia.Util.Logging;

namespace Legal.TJSPDFImporter
{
    /// <summary>
    /// TJSPDFImporterクラスです
    /// </summary>
    public class TJSPDFImporterApp
    {
        private static ILog Log = Logger.GetLog(typeof(TJSPDFImporterApp));
        TJSPDFImporterAppCtx _appCtx;
        string[] _appStartupArgs;
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="args"></param>
        public void Init(string[] args)
        {
            //----------
            if (args == null || args.Length < 1)
            {
                // An empty array lets GetAppStartupArgValue loop without a null check, and every
                // lookup then returns an empty string.
                _appStartupArgs = new string[0];
            }
            else
            {
                _appStartupArgs = args;
            }

            // GUI外字を半角変換を行わない再検証対応
            try
            {
                string useGaiji = GetAppStartupArgValue("/gaiji");

                // Only the value no, in any letter case, turns the setting off. Any other value,
                // or a missing /gaiji, leaves the default.
                if (!String.IsNullOrEmpty(useGaiji) && useGaiji.Equals("no", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        UdcAlternativeMapFactory.SetUseFA(false);
                    }
                    catch (Exception exp)
                    {
                        Log.Write(exp);
                        // ここで例外発生する理由が不明なので処理継続
                    }
                }
            }
            catch { }

            //----------
            TJSSeikyuuSessionFolder sessionFolder = new TJSSeikyuuSessionFolder();
            // An absent /Folder gives an empty string here, not null.
            sessionFolder.RootDirectory = GetAppStartupArgValue("/Folder");
            try
            {
                string sessionName = GetAppStartupArgValue("/SessionFileName");
                if (!string.IsNullOrEmpty(sessionName))
                {
                    sessionFolder.SessionFileName = sessionName;
                }
            }
            catch { }
            //----------
            _appCtx = null;
            // Fudousan selects the context whose GetKubun returns 1, and Syougyou the one
            // returning 3. These decide which requests RunImporter accepts.
            switch (sessionFolder.SeikyuuSession.ServiceKubun)
            {
                case TJSServiceKubun.Fudousan: _appCtx = new TJSFudousanPDFImporterAppCtx(); break;
                case TJSServiceKubun.Syougyou: _appCtx = new TJSSyougyouPDFImporterAppCtx(); break;
                default: break;
            }
            _appCtx.SessionFolder = sessionFolder;
        }
        /// <summary>
        /// アプリケーションを起動します
        /// </summary>
        public void RunApp()
        {
            _appCtx.RunImporter();
        }
        /// <summary>
        /// アプリケーションコンテキストを返します
        /// </summary>
        public TJSPDFImporterAppCtx AppCtx { get { return _appCtx; } }
        private string[] AppStartupArgs { get { return _appStartupArgs; } }
        private string GetAppStartupArgValue(string paramName)
        {
            foreach (string att in _appStartupArgs)
            {
                if (att != null)
                {
                    // Matches the first argument that starts with the name in any case and has =
                    // after its first character; arguments without = are skipped. For example,
                    // /SessionFileName=req.xml yields req.xml, and /Folder= yields an empty
                    // string.
                    if (att.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                    {
                        int splChPos = att.IndexOf('=');
                        if (splChPos > 0)
                        {
                            string value = null;
                            try
                            {
                                value = att.Substring(splChPos + 1);
                            }
                            catch { break; }
                            return value;
                        }
                    }
                }
            }
            return string.Empty;
        }
    }//class
}
