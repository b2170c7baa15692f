/*
 * Code-behind for the controller window. It creates its presenter as the binding data context,
 * starts the presenter's UI on load, lets the presenter veto or carry out closing, and keeps the
 * list's selected item scrolled into view.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Legal.TJSNavigator.Fudousan.UI
{
  /// <summary>
  /// FudousanAppControllerWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class FudousanAppControllerWindow : Window
  {
    FudousanAppControllerPresenter _presenter;

    public FudousanAppControllerWindow()
    {
      InitializeComponent();

      _presenter = new FudousanAppControllerPresenter();
      DataContext = _presenter;
    }

    public FudousanAppControllerPresenter GetPresenter()
    {
      return _presenter;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      _presenter.OnInitUI(null);
    }

    /// <summary>
    /// Closing is canceled only when the presenter reports that it cannot close. Any exception is
    /// swallowed, so the window then closes.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        var p = GetPresenter();
        if (p != null)
        {
          if (p.CanClose())
          {
            p.DoClose();
          }
          else
          {
            e.Cancel = true;
          }
        }
      }
      catch
      {
      }
    }

    private void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
    {
      //選択アイテムが表示されるようスクロールする
      try
      {
        // Layout is updated first so that the newly selected item has a container to scroll to.
        ListView1.UpdateLayout();
        ListView1.ScrollIntoView(ListView1.SelectedItem);
      }
      catch { }
    }

    private void Window_LocationChanged(object sender, EventArgs e)
    {
    }

  }
}
