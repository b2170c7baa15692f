/*
 * Contract that the navigator control offers its browsers: an init hook, a navigation-start hook,
 * a way to post ITJSCmd objects, and access to the site browser and the content browser.
 */
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using System.Security;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// WebBrowserを実装するクラスは、NavigatorControlを実装するクラスに依存する
    /// </summary>
    public interface ITJSNavigatorControl
    {
        void OnInit();

        void OnStartNavigation();

        void PostExecuteCmd( ITJSCmd cmd );

        ITJSWebSiteBrowser WebSiteBrowser { get; }

        ITJSHyoujiBrowser TJSContentsBrowser { get; }
    }
}
