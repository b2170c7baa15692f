/*
 * Base browser contract with a single operation, navigating to a URL given as a string.
 */
using Legal.ToukiJouhouService.DataModel;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public interface ITJSBrowser
    {
        /// <summary>
        /// 指定のURLに遷移する
        /// </summary>
        void NavigateTo( string urlString );
    }
}
