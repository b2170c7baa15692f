using TlbIE = Legal.MS.TLB.IE;

namespace Legal.MS.IE
{
    public abstract partial class INetExplorer
    {
        /// <summary>
        /// Hooks the browser's events to the handlers of this wrapper; a second call adds nothing.
        /// </summary>
        private void SetEvents()
        {
            if (bSetEvents)
                return;
            TlbIE.InternetExplorer ie = AxInstance;
            ie.NewWindow2 += AxInstance_NewWindow2;
            ie.NavigateComplete2 += AxInstance_NavigateComplete2;
            ie.DocumentComplete += AxInstance_DocumentComplete;
            ie.CommandStateChange += AxInstance_CommandStateChange;
            bSetEvents = true;
        }

        /// <summary>
        /// Unhooks what SetEvents hooked; does nothing when nothing is hooked.
        /// </summary>
        private void RemoveEvents()
        {
            TlbIE.InternetExplorer ie = AxInstance;
            if (!bSetEvents || ie == null)
                return;
            ie.NewWindow2 -= AxInstance_NewWindow2;
            ie.NavigateComplete2 -= AxInstance_NavigateComplete2;
            ie.DocumentComplete -= AxInstance_DocumentComplete;
            ie.CommandStateChange -= AxInstance_CommandStateChange;
            bSetEvents = false;
        }
    }
}
