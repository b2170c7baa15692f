/*
 * Supplies the application context's main window, creating the controller window on first access
 * and handing this context to its presenter, so later reads return that same window.
 */
using System.Windows;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.Fudousan
{
  public class TJSFudousanNavigatorControllerAppCtx : TJSNavigatorAppCtx
  {
    #region NaviWindow && NaviPresenter
    UI.FudousanAppControllerWindow _appWin;

    public override Window MainWindow
    {
      get
      {
        if (_appWin == null)
        {
          _appWin = new UI.FudousanAppControllerWindow();
          _appWin.GetPresenter().SetAppCtx(this);
        }

        return _appWin;
      }
    }

    #endregion

  }
}
