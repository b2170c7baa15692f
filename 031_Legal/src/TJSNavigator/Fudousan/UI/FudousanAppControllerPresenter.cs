using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.TJSNavigator.Fudousan.UI
{
  /// <summary>
  /// Presenter of the real-estate controller window: runs the navigator of the session as a
  /// detached sub process (TJSSub mode), placed over this window, and closes this window when the
  /// sub process ends.
  /// </summary>
  public class FudousanAppControllerPresenter : VMBase
  {
    static ILog Log = Logger.GetLog(typeof(FudousanAppControllerPresenter));

    TJSFudousanNavigatorControllerAppCtx _appCtx;
    DetachedNavigatorProcessState _subNavi;

    public void SetAppCtx(TJSFudousanNavigatorControllerAppCtx appCtx)
    {
      _appCtx = appCtx;
    }

    /// <summary>
    /// Hands the window's position, handle and the navigator switches to the sub navigator through
    /// the session's AppParams, saves the session and starts the sub navigator on it.
    /// </summary>
    public void OnInitUI(object engine)
    {
      Window win = _appCtx.MainWindow;
      TJSSeikyuuSessionFolder folder = _appCtx.SessionFolder;

      TJSFudousanAppParamCtx appParams = new TJSFudousanAppParamCtx();
      appParams.ImportFrom(folder.SeikyuuSession.AppParams);
      appParams.RunFenrobexNavi = _appCtx.RunFenrobexNavi;
      appParams.PosLeft = win.Left;
      appParams.PosTop = win.Top;
      appParams.PosRight = win.Left + win.ActualWidth;
      appParams.PosBottom = win.Top + win.ActualHeight;
      appParams.Handle = new WindowInteropHelper(win).Handle.ToInt64();
      folder.SeikyuuSession.AppParams = appParams.MakeAppParams();
      folder.SaveSeikyuuSession();

      _subNavi = new DetachedNavigatorProcessState();
      _subNavi.Exited += new EventHandler(subNavi_Exited);
      _subNavi.Start(Path.Combine(folder.RootDirectory, folder.SessionFileName), TJSNaviAppMode.TJSSub);
    }

    private void subNavi_Exited(object sender, EventArgs e)
    {
      _subNavi = null;
      Window win = _appCtx.MainWindow;
      // Exited comes on a worker thread.
      win.Dispatcher.BeginInvoke(new Action(() =>
      {
        try
        {
          win.Close();
        }
        catch (Exception ex)
        {
          Log.Write(ex);
        }
      }));
    }

    public bool CanClose()
    {
      return true;
    }

    /// <summary>
    /// A sub navigator that is still running is ended with this window.
    /// </summary>
    public void DoClose()
    {
      DetachedNavigatorProcessState subNavi = _subNavi;
      if (subNavi != null)
      {
        _subNavi = null;
        subNavi.Exited -= new EventHandler(subNavi_Exited);
        subNavi.Kill();
      }
    }
  }
}
