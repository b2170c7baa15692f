/*
 * Web browser control implementing ITJSBrowser, whose NavigateTo simply hands the URL string to
 * the inherited Navigate.
 */
using System.Windows.Forms;
using Legal.MS.IE.WinForms;
using Legal.Util;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
  public class TJSBrowserBase : IEBrowser, ITJSBrowser
  {
    public TJSBrowserBase():base()
    {
    }

    public void NavigateTo(string urlString)
    {
      base.Navigate(urlString);
    }
  }
}
