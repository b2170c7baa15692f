/*
 * Event data that carries the completed web document to TJSWebSiteDocCompleted handlers, such as
 * the page navigator's.
 */
using System;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class TJSWebSiteDocCompletedEventArgs : EventArgs
    {
        private ITJSWebDoc _doc;

        public TJSWebSiteDocCompletedEventArgs(ITJSWebDoc doc)
        {
            this._doc = doc;
        }

        public ITJSWebDoc Document
        {
            get { return this._doc; }
        }
    }
}
