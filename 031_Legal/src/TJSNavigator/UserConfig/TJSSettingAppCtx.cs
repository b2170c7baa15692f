/*
 * Settings-tool context: the first read of MainWindow creates a TJSSettingWindow bound to a new
 * TJSSettingVM, and every later read returns that same window.
 */
using System.Windows;
using Legal.TJSNavigator.UserConfig.UI;
using System.Windows.Controls;

namespace Legal.TJSNavigator.UserConfig
{
    public class TJSSettingAppCtx : TJSNavigatorAppCtx
    {
        public TJSSettingAppCtx()
        {

        }

        private System.Windows.Window _appWin = null;
        public override System.Windows.Window MainWindow
        {
            get
            {
                if (_appWin == null)
                {
                    _appWin = new TJSSettingWindow();
                    _appWin.DataContext = new TJSSettingVM();
                }
                return _appWin;
            }
        }
    }
}
