// Stand-in for the Internet Explorer application object (shdocvw's InternetExplorer coclass), renamed into
// Legal.MS.TLB.IE. There is no Internet Explorer here and no window: Navigate loads the page (a file path or
// a file/http URL) into an HTMLDocument, then raises NavigateComplete2 and DocumentComplete on the calling
// thread; the page's form submit() sends the fields to the form's action URL. No script runs, so
// WindowClosing (raised by a page's window.close()) is never raised.
using System;
using System.Collections.Generic;
using Legal.MS.TLB.HTML;

namespace Legal.MS.TLB.IE
{
    public class InternetExplorerClass : InternetExplorer
    {
        private const int CSC_NAVIGATEBACK = 2;

        private readonly List<Uri> history = new List<Uri>();
        private HTMLDocument document;
        private object zoom = 100;

        public InternetExplorerClass()
        {
            ShellWindowsClass.Add(this);
        }

#pragma warning disable 67 // no script opens or closes a window here
        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;
        public event DWebBrowserEvents2_WindowClosingEventHandler WindowClosing;
#pragma warning restore 67

        public bool Visible { get; set; }

        public tagREADYSTATE ReadyState { get; private set; }

        public object Document
        {
            get { return document; }
        }

        public string LocationURL
        {
            get { return history.Count == 0 ? "" : history[history.Count - 1].AbsoluteUri; }
        }

        public string Name
        {
            get { return "Legal.MS.TLB stand-in browser"; }
        }

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            Uri uri;
            // A path that is not an absolute URL is a file, relative to the current directory.
            if (!Uri.TryCreate(URL, UriKind.Absolute, out uri))
                uri = new Uri(System.IO.Path.GetFullPath(URL));
            Load(uri);
            history.Add(uri);
            if (history.Count == 2 && CommandStateChange != null)
                CommandStateChange(CSC_NAVIGATEBACK, true);
            Completed();
        }

        public void GoBack()
        {
            if (history.Count < 2)
                throw new InvalidOperationException("No page to go back to.");
            Load(history[history.Count - 2]);
            history.RemoveAt(history.Count - 1);
            if (history.Count == 1 && CommandStateChange != null)
                CommandStateChange(CSC_NAVIGATEBACK, false);
            Completed();
        }

        public void Quit()
        {
            ShellWindowsClass.Remove(this);
            document = null;
            ReadyState = tagREADYSTATE.READYSTATE_UNINITIALIZED;
        }

        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            // OLECMDID_ZOOM: pvaIn sets the zoom level when given, pvaOut returns it. There is no
            // printer behind this stand-in, so OLECMDID_PRINT does nothing.
            if (cmdID != OLECMDID.OLECMDID_ZOOM)
                return;
            if (pvaIn != null)
                zoom = pvaIn;
            pvaOut = zoom;
        }

        private void Load(Uri uri)
        {
            ReadyState = tagREADYSTATE.READYSTATE_LOADING;
            document = HTMLDocument.Load(uri);
        }

        private void Completed()
        {
            ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
            object url = LocationURL;
            if (NavigateComplete2 != null)
                NavigateComplete2(this, ref url);
            if (DocumentComplete != null)
                DocumentComplete(this, ref url);
        }
    }
}
