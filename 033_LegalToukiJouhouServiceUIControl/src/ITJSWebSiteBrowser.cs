/*
 * Site browser contract: callers navigate with the inherited NavigateTo and learn through
 * TJSWebSiteDocCompleted, with TJSWebSiteDocCompletedEventArgs, when a navigation has ended.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;


using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.Properties;
using Legal.ToukiJouhouService.UI.Controls.XmlParser;
using JalsaLia.Util.IO;
using Rs = Legal.ToukiJouhouService.UI.Controls.Properties.Resources;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public interface ITJSWebSiteBrowser : ITJSBrowser
    {
        /// <summary>
        /// Navigstionイベントが終了したときに発生する。
        /// </summary>
        event EventHandler<TJSWebSiteDocCompletedEventArgs> TJSWebSiteDocCompleted;
    }
}
