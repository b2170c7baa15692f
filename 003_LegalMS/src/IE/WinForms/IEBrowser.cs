// Stand-in for the Internet Explorer browser control: the embedded IE host is not here, so this is
// a plain WebBrowser whose new-window request and teardown are raised as NewWindow2x and Quit.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Legal.MS.IE.WinForms
{
    public class IEBrowser : WebBrowser
    {
        private bool _quitRaised;

        public IEBrowser()
            : base()
        {
        }

        /// <summary>
        /// The browser's automation object, handed to a new-window request so it opens here.
        /// </summary>
        public object Application
        {
            get { return this.ActiveXInstance; }
        }

        public event EventHandler<NewWindow2xEventArgs> NewWindow2x;

        public event EventHandler Quit;

        /// <summary>
        /// A new window that a handler takes over (IDispatchObject set) or cancels is not opened
        /// as a separate IE window.
        /// </summary>
        protected override void OnNewWindow(CancelEventArgs e)
        {
            base.OnNewWindow(e);
            EventHandler<NewWindow2xEventArgs> handler = this.NewWindow2x;
            if (handler != null)
            {
                NewWindow2xEventArgs args = new NewWindow2xEventArgs();
                handler(this, args);
                if (args.Cancel || args.IDispatchObject != null)
                    e.Cancel = true;
            }
        }

        protected virtual void OnQuit(EventArgs e)
        {
            EventHandler handler = this.Quit;
            if (handler != null)
                handler(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !this._quitRaised)
            {
                this._quitRaised = true;
                OnQuit(EventArgs.Empty);
            }
            base.Dispose(disposing);
        }
    }
}
