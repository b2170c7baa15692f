/*
 * Holds the account info and flags (Navigating, AutoMode, NewPassword) for a user-configuration
 * run. It builds the main window lazily, picking the EX window when AutoMode is true at first
 * access and handing this context to that window's presenter.
 */
using System.Windows;

using Legal.G2Bridge.Tokinet.DataModel;
using Legal.TJSNavigator.UserConfig.UI;

namespace Legal.TJSNavigator.UserConfig
{
    public class TJSUserConfigNavigatorAppCtx : TJSNavigatorAppCtx
    {
        private ToukijouhouUserInfo _info;

        public TJSUserConfigNavigatorAppCtx(ToukijouhouUserInfo info)
        {
            _info = info;
        }

        public ToukijouhouUserInfo UserInfo
        {
            get
            {
                return _info;
            }
        }

        public bool Navigating
        {
            get;
            set;
        }

        public bool AutoMode
        {
            get;
            set;
        }

        public string NewPassword
        {
            get;
            set;
        }

        private Window _appWin;
        public override Window MainWindow
        {
            get
            {
                // Built once; the flags must be set before the first access, because SetAppCtx
                // copies them into the request then, and a later AutoMode change does not swap the
                // window.
                if (_appWin == null)
                {
                    if (AutoMode)
                    {
                        UserConfigAppMainWindowEX w = new UserConfigAppMainWindowEX();
                        w.GetPresenter().SetAppCtx(this);
                        _appWin = w;
                    }
                    else
                    {
                        UserConfigAppMainWindow w = new UserConfigAppMainWindow();
                        w.GetPresenter().SetAppCtx(this);
                        _appWin = w;
                    }
                }
                return _appWin;
            }
        }
    }
}
