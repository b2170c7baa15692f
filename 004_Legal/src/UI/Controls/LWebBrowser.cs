using System.Windows.Forms;
using System.Runtime.InteropServices;
using Legal.MS.TLB.IE;

namespace Legal.UI.Controls
{
    /// <summary>
    /// Keeps the native IE automation object so that it can be released explicitly and used for
    /// zoom.
    /// </summary>
    class LWebBrowser : WebBrowser
    {     
        [DllImport("ole32.dll")]
        static extern void CoFreeUnusedLibraries();

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                // Pumps pending messages, then asks COM to unload DLLs no longer in use; the base
                // Dispose runs in finally, so it runs even if either call throws.
                Application.DoEvents();
                CoFreeUnusedLibraries();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private System.ComponentModel.IContainer components;
        private Legal.MS.TLB.IE.InternetExplorer axIWebBrowser2;

        public LWebBrowser()
        {
        }

        protected override void AttachInterfaces(object nativeActiveXObject)
        {
            base.AttachInterfaces(nativeActiveXObject);
            axIWebBrowser2 = (InternetExplorer)nativeActiveXObject;
        }

        protected override void DetachInterfaces()
        {
            if (null != axIWebBrowser2)
            {
                // Released before the base detaches, and the field is cleared afterwards, so a
                // repeat detach skips the release.
                Marshal.ReleaseComObject(axIWebBrowser2);
            }
            base.DetachInterfaces();
            axIWebBrowser2 = null;
        }

        #region Printing
        private string strKey = "Software\\Microsoft\\Internet Explorer\\PageSetup";
        private bool printing;

        private object oldFooter;
        private object oldHeader;
        private object oldMarginLeft;
        private object oldMarginTop;
        private object oldMarginRight;
        private object oldMarginBottom;

        public bool Printing
        {
            get { return printing; }
        }
        #endregion Printing

        /// <summary>
        /// factor is passed straight to OLECMDID_ZOOM without prompting. Failures, including a call
        /// made before the control is attached, are swallowed.
        /// </summary>
        public void Zoom(int factor)
        {
            object factorValue = factor;
            object dummy = null;
            try
            {
                ((Legal.MS.TLB.IE.IWebBrowser2)axIWebBrowser2).ExecWB(Legal.MS.TLB.IE.OLECMDID.OLECMDID_ZOOM, Legal.MS.TLB.IE.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref factorValue, ref dummy);
            }
            catch 
            {
            }
        }
    }
}
