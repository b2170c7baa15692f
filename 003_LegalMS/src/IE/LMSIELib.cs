/*
 * Wraps Internet Explorer shell-window automation for .NET callers. IeShellWindows lists the open
 * shell windows and returns an INetExplorerWrapper for each entry that is an InternetExplorer
 * object. INetExplorer exposes visibility, ready state, document, URL and navigation, and turns
 * the browser's DocumentComplete and CommandStateChange callbacks into .NET events. COM event
 * hookup starts in the constructor when an instance is given, and ends on Dispose(true) or Quit.
 */
using System;
using Legal.Util.Com;
using TlbIE = Legal.MS.TLB.IE;
using Legal.MS.HTML;
using System.Windows.Forms;

namespace Legal.MS.IE
{
    public class IeShellWindows : AxObjWrapper<TlbIE.ShellWindows>
    {
        /// <summary>
        /// The constructor is private, so this factory is the only way to get an instance; each
        /// call creates a new ShellWindowsClass COM object.
        /// </summary>
        public static IeShellWindows CreateInstance()
        {
            return new IeShellWindows();
        }

        private IeShellWindows()
            : base(new TlbIE.ShellWindowsClass())
        {

        }

        public int Count
        {
            get { return AxInstance.Count; }
        }

        /// <summary>
        /// Returns null when the entry at idx is null or is not an InternetExplorer object. A
        /// non-browser entry has its COM reference released right away, so the caller has nothing
        /// to dispose.
        /// </summary>
        public INetExplorer this[int idx]
        {
            get
            {
                object o = AxInstance.Item(idx);
                if (o != null)
                {
                    TlbIE.InternetExplorer ie = o as TlbIE.InternetExplorer;
                    if (ie != null)
                    {
                        return new INetExplorerWrapper(ie);
                    }
                    else
                    {
                        ComUtil.ReleaseComObject(o);
                    }
                }

                return null;
            }
        }
    }

    public abstract partial class INetExplorer : AxObjWrapper<TlbIE.InternetExplorer>
    {
        /// <summary>
        /// Values 0 to 4 match the browser's ReadyState codes, so ReadyState can cast the raw
        /// integer directly. Any other value still casts, but to an unnamed member.
        /// </summary>
        public enum READYSTATE : int
        {
            READYSTATE_UNINITIALIZED = 0,
            READYSTATE_LOADING = 1,
            READYSTATE_LOADED = 2,
            READYSTATE_INTERACTIVE = 3,
            READYSTATE_COMPLETE = 4,
        }

        private bool bSetEvents = false;

        /// <summary>
        /// Events are hooked only for a non-null instance, so a wrapper built around null never
        /// subscribes.
        /// </summary>
        protected INetExplorer(TlbIE.InternetExplorer instance, bool isNeedReleaseWhenDisposing)
            : base(instance, isNeedReleaseWhenDisposing)
        {
            if (instance != null)
                SetEvents();
        }

        /// <summary>
        /// Events are detached only on the managed path (disposing true), and before the base class
        /// handles the instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveEvents();
            }

            base.Dispose(disposing);
        }
        #region set / release events

        private void AxInstance_NewWindow2(ref object ppDisp, ref bool Cancel)
        {
        }

        private void AxInstance_NavigateComplete2(object pDisp, ref object URL)
        {
        }
        private void AxInstance_DocumentComplete(object pDisp, ref object URL)
        {
            // A null URL is turned into an empty string before the Uri is built.
            string url = (URL == null) ? "" : URL.ToString();
            OnDocumentCompleted(new INetDocumentCompletedEventArgs(new Uri(url)));
        }

        private void AxInstance_CommandStateChange(int Command, bool Enable)
        {
            OnCommandStateChange(new INetCommandStateChangeEventArgs(Command, Enable));
        }
        #endregion

        public bool Visible
        {
            get { return AxInstance.Visible; }
            set { AxInstance.Visible = value; }
        }

        public READYSTATE ReadyState
        {
            get { return (READYSTATE)(AxInstance.ReadyState); }
        }

        /// <summary>
        /// Any exception while reading or wrapping the document is swallowed, so callers see null
        /// for both "no document" and "failure".
        /// </summary>
        public HtDocument Document
        {
            get
            {
                try
                {
                    return HtDocumentWrapper.CreateFromComObject(AxInstance.Document, true);
                }
                catch
                {
                }

                return null;
            }
        }
        public string LocationURL
        {
            get { return AxInstance.LocationURL; }
        }

        public string Name
        {
            get
            {
                return AxInstance.Name;
            }
        }

        public event EventHandler<INetDocumentCompletedEventArgs> DocumentCompleted;

        protected virtual void OnDocumentCompleted(INetDocumentCompletedEventArgs e)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler<INetDocumentCompletedEventArgs> handler = DocumentCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<INetCommandStateChangeEventArgs> CommandStateChange;

        protected virtual void OnCommandStateChange(INetCommandStateChangeEventArgs e)
        {
            EventHandler<INetCommandStateChangeEventArgs> handler = CommandStateChange;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Navigate(string url)
        {
            // Type.Missing fills the flags, target frame, post data and headers arguments, so the
            // browser uses its defaults for each.
            object o = Type.Missing;
            AxInstance.Navigate(url, ref o, ref o, ref o, ref o);
        }

        public void GoBack()
        {
            this.AxInstance.GoBack();
        }

        public void Quit()
        {
            // Event handlers are detached before Quit, so no callbacks reach this wrapper while
            // the browser closes.
            this.RemoveEvents();
            AxInstance.Quit();
        }
    }


    public class INetDocumentCompletedEventArgs : EventArgs
    {
        private Uri url = null;

        public INetDocumentCompletedEventArgs(Uri url)
        {
            this.url = url;
        }

        public Uri Url
        {
            get { return url; }
        }
    }
}
