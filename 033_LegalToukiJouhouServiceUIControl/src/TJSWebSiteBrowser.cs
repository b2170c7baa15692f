/*
 * Extends the shared browser base so that each completed page load is wrapped by TJWebDocFactory
 * into a page object and announced through TJSWebSiteDocCompleted, before the base class handles
 * the completion.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    using System;
    using System.Windows.Forms;
    using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;

    public class TJSWebSiteBrowser : TJSBrowserBase, ITJSWebSiteBrowser
    {
        public TJSWebSiteBrowser()
            : base()
        {
        }
        protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
        {
            // Subscribers receive the wrapped document first, and only then does the base class
            // run its own completion handling.
            OnTJSWebSiteDocCompleted(new TJSWebSiteDocCompletedEventArgs(TJWebDocFactory.Create(this.Document)));
            base.OnDocumentCompleted(e);
        }
        protected void OnTJSWebSiteDocCompleted(TJSWebSiteDocCompletedEventArgs e)
        {
            EventHandler<TJSWebSiteDocCompletedEventArgs> handler = TJSWebSiteDocCompleted;
            if (handler != null)
                handler(this, e);
        }
        public event EventHandler<TJSWebSiteDocCompletedEventArgs> TJSWebSiteDocCompleted;
    }
}
