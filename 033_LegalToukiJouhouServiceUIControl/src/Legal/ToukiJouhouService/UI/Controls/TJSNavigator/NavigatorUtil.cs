/*
 * Event argument types for the navigator's finish and request-start notifications, plus a helper
 * that turns off script error dialogs on a WinForms WebBrowser.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JalsaLia.Util.Logging;
using JalsaLia.Util.IO;
using Microsoft.Win32;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    public class TJSNavigationFinishedEventArgs : EventArgs
    {
        private TJSNavigationFinishReason _reason;
        public TJSNavigationFinishReason Reason
        {
            get { return this._reason; }
        }

        private string _msg = string.Empty;
        public string Message
        {
            get { return this._msg; }
        }
        public TJSNavigationFinishedEventArgs(TJSNavigationFinishReason reason, string msg)
        {
            this._reason = reason;
            this._msg = msg;
        }
    }
    /// <summary>
    /// Carries only the inherited Cancel flag; a handler sets it to true to stop the request before
    /// submission, which MOJOPSNavigatorEngine.DoAuto checks.
    /// </summary>
    public class TJSSeikyuuStartEventArgs : CancelEventArgs
    {

    }
    public static class IESettingChanger
    {
        public static void SetScriptErrorsSuppressed(System.Windows.Forms.WebBrowser browser)
        {
            browser.ScriptErrorsSuppressed = true;
        }
    }
}
