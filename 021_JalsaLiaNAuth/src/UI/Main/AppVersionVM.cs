/*
 * View model for the version dialog. It reads title, icon and version from the context on each
 * get, and its close command closes the dialog passed as the command parameter with a true result.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;

namespace JalsaLia.NAuth.UI.Main
{
    class AppVersionVM : VMBase
    {
        private AuthCtx _ctx;

        public AppVersionVM(AuthCtx ctx)
        {
            _ctx = ctx;
        }
        public string AppTitle { get { return _ctx.AppTitle; } }
        /// <summary>
        /// A new Uri is built on every read, and the Uri(string) constructor needs an absolute path
        /// or URI.
        /// </summary>
        public Uri AppIconPath { get { return new Uri(_ctx.AppIconPath); } }
        public string AppVersion { get { return _ctx.AppVersion; } }

        private RelayCommand _closeCmd;
        public ICommand CloseCmd
        {
            get
            {
                if (_closeCmd == null)
                {
                    _closeCmd = new RelayCommand(new Action<object>(OnCloseCmd));
                }
                return _closeCmd;
            }
        }

        private void OnCloseCmd(object par)
        {
            var win = par as Window;
            win.DialogResult = true;
            win.Close();
        }

    }
}
