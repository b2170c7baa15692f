/*
 * Carries the accessor for downloaded contents, together with the display browser, to the handlers
 * of a contents-downloaded event; both are set in the constructor and returned as given.
 */
using System;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class TJSContentsDownloadedEventArgs :EventArgs
    {
        private ITJSContentsAccesor _accesor;
        private ITJSHyoujiBrowser _browser;

        public TJSContentsDownloadedEventArgs(ITJSContentsAccesor accesor,ITJSHyoujiBrowser browser)
        {
            this._accesor = accesor;
            this._browser = browser;
        }

        public ITJSContentsAccesor Contents
        {
            get { return this._accesor; }
        }

        public ITJSHyoujiBrowser Browser
        {
            get { return this._browser; }
        }

    }
}
