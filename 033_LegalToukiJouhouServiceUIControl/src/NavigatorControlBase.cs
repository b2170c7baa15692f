/*
 * Base UserControl for the navigator view: it keeps the initialized and in-navigation flags, runs
 * posted commands later on the UI thread, and leaves the two browser properties to subclasses.
 * PostExecuteCmd returns at once through BeginInvoke, so the caller continues before the command
 * runs. An exception from Execute is logged instead of reaching the caller.
 */
using System;
using System.Windows.Forms;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class NavigatorControlBase : UserControl, ITJSNavigatorControl
    {
        /// <summary>
        /// Set only by OnInit and OnStartNavigation; nothing in this class sets them back to false.
        /// </summary>
        private bool _init = false;
        private bool _inNavigation = false;
        private static ILog Log = Logger.GetLog(typeof(NavigatorControlBase));

        private void OnExecuteCmd(ITJSCmd cmd)
        {
            try
            {
                cmd.Execute();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        #region ITJSNavigatorControl メンバ

        public bool IsInitialized
        {
            get { return this._init; }
        }

        public bool InNavigation
        {
            get { return this._inNavigation; }
        }

        public virtual void OnInit()
        {
            this._init = true;
        }

        public virtual void OnStartNavigation()
        {
            this._inNavigation = true;
        }

        public void PostExecuteCmd(ITJSCmd cmd)
        {
            // BeginInvoke needs the control's handle to exist, and the command runs only after the
            // current message has been handled.
            this.BeginInvoke(new Action<ITJSCmd>(this.OnExecuteCmd), cmd);
        }

        /// <summary>
        /// 継承先のクラスで実体を作る。
        /// </summary>
        public virtual ITJSWebSiteBrowser WebSiteBrowser
        {
            // Throws unless a subclass overrides it.
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// 継承先のクラスで実体を作る。
        /// </summary>
        public virtual ITJSHyoujiBrowser TJSContentsBrowser
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
