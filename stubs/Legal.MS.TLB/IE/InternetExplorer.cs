// Stand-in for the Internet Explorer automation interfaces of shdocvw's type library (IWebBrowser2, the
// DWebBrowserEvents2 events, InternetExplorer), renamed into Legal.MS.TLB.IE; only the members called in
// this tree. There is no Internet Explorer and no COM here: InternetExplorerClass implements them.
namespace Legal.MS.TLB.IE
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4,
    }

    public enum OLECMDID
    {
        OLECMDID_PRINT = 6,
        OLECMDID_ZOOM = 19,
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_PROMPTUSER = 1,
        OLECMDEXECOPT_DONTPROMPTUSER = 2,
    }

    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(ref object ppDisp, ref bool Cancel);
    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(int Command, bool Enable);
    public delegate void DWebBrowserEvents2_WindowClosingEventHandler(bool IsChildWindow, ref bool Cancel);

    public interface IWebBrowser2
    {
        bool Visible { get; set; }
        tagREADYSTATE ReadyState { get; }
        object Document { get; }
        string LocationURL { get; }
        string Name { get; }
        void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        void GoBack();
        void Quit();
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
    }

    public interface DWebBrowserEvents2_Event
    {
        event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
        event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;
        event DWebBrowserEvents2_WindowClosingEventHandler WindowClosing;
    }

    /// <summary>
    /// The interop InternetExplorer interface carries a CoClass attribute, so new
    /// InternetExplorer() starts a browser. This plain interface cannot be constructed; instances
    /// come from InternetExplorerClass.
    /// </summary>
    public interface InternetExplorer : IWebBrowser2, DWebBrowserEvents2_Event
    {
    }
}
