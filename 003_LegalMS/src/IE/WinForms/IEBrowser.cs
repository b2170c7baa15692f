using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Legal.MS.IE.WinForms
{
    /// <summary>
    /// A WebBrowser that passes on IE's NewWindow2 (the caller can hand over the browser that shows
    /// the new window) and raises Quit when a page closes its window.
    /// </summary>
    public class IEBrowser : WebBrowser
    {
        private AxHost.ConnectionPointCookie _cookie;
        private WebBrowserEventSink _sink;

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

        protected override void CreateSink()
        {
            base.CreateSink();
            if (this.ActiveXInstance != null)
            {
                this._sink = new WebBrowserEventSink(this);
                this._cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, this._sink, typeof(DWebBrowserEvents2));
            }
        }

        protected override void DetachSink()
        {
            if (this._cookie != null)
            {
                this._cookie.Disconnect();
                this._cookie = null;
            }
            base.DetachSink();
        }

        protected virtual void OnNewWindow2x(NewWindow2xEventArgs e)
        {
            EventHandler<NewWindow2xEventArgs> handler = this.NewWindow2x;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnQuit(EventArgs e)
        {
            EventHandler handler = this.Quit;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// IE's browser events, only those used here (by DISPID).
        /// </summary>
        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"),
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        public interface DWebBrowserEvents2
        {
            [DispId(251)]
            void NewWindow2([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);

            [DispId(263)]
            void WindowClosing([In] bool IsChildWindow, [In, Out] ref bool Cancel);
        }

        [ClassInterface(ClassInterfaceType.None)]
        private class WebBrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly IEBrowser _browser;

            public WebBrowserEventSink(IEBrowser browser)
            {
                this._browser = browser;
            }

            public void NewWindow2(ref object ppDisp, ref bool Cancel)
            {
                NewWindow2xEventArgs e = new NewWindow2xEventArgs();
                e.IDispatchObject = ppDisp;
                e.Cancel = Cancel;
                this._browser.OnNewWindow2x(e);
                ppDisp = e.IDispatchObject;
                Cancel = e.Cancel;
            }

            public void WindowClosing(bool IsChildWindow, ref bool Cancel)
            {
                // The host decides what to do with the closed browser (its Quit handler disposes it).
                Cancel = true;
                this._browser.OnQuit(EventArgs.Empty);
            }
        }
    }
}
