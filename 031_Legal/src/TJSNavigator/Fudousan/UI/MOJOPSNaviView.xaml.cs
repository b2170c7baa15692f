/*
 * Hosts the navigation browser control with its own presenter as data context, and on load passes
 * the browser's engine to the presenter to begin the session.
 */
using System.Windows;
using System.Windows.Controls;
using JalsaLia.Util;

namespace Legal.TJSNavigator.Fudousan.UI
{
  using JalsaLia.Util.Logging;

  /// <summary>
  /// MOJOPSNaviView.xaml の相互作用ロジック
  /// </summary>
  public partial class MOJOPSNaviView : UserControl
  {
    MOJOPSNaviPresenter _presenter;

    public MOJOPSNaviView()
    {
      InitializeComponent();

      _presenter = new MOJOPSNaviPresenter();
      DataContext = _presenter;
    }

    public MOJOPSNaviPresenter GetPresenter()
    {
      return (MOJOPSNaviPresenter)_presenter;
    }

    bool bInit = false;
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (bInit)
      {
        return;
      }

      _presenter.OnInitUI(NaviBrowser.Engine);
    }

  }
}
