/*
 * Starts the launcher form, passing it the page address read from a command-line argument such as
 * /StartHTMLFile=C:\page.html.
 */
using System;
using System.Windows.Forms;

namespace LMSIELauncher
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The message loop runs on this [STAThread] thread, which the COM browser object and
            // WinForms both need; an absent argument gives an empty address.
            Application.Run(new MainForm { StartHTMLFile=GetAppStartupArgValue(args,"/StartHTMLFile") });
        }

        /// <summary>
        /// アプリケーション 起動時の引数から指定パラメータの値を取得
        /// </summary>
        /// <param name="args"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private static string GetAppStartupArgValue(string[] args, string paramName)
        {
            // Matching is a case-insensitive prefix test, so /starthtmlfile=x also counts; the
            // value is everything after the first '=', e.g. "/StartHTMLFile=a=b" yields "a=b".
            foreach (string arg in args)
                if (arg != null && arg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                {
                    var i = arg.IndexOf('=');
                    // An argument with the name but no '=' (IndexOf gives -1) is skipped.
                    if (i <= 0) continue;
                    string val;
                    try
                    {
                        val = arg.Substring(i + 1);
                    }
                    catch { break; }
                    return val;
                }

            // Empty string when no argument matches.
            return string.Empty;
        }
    }
}
