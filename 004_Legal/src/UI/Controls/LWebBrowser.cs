/*
 * Wraps the WinForms WebBrowser so it keeps a handle to the native Internet Explorer object,
 * prints with page setup chosen by the caller, and sets zoom. The native object is captured in
 * AttachInterfaces and released in DetachInterfaces; Print and Zoom send OLE commands to it
 * through ExecWB. Printing writes IE's page setup values into the current user's registry, prints,
 * and then puts the previous values back.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Legal.MS.TLB.IE;

namespace Legal.UI.Controls
{
    class LWebBrowser : WebBrowser
    {     
        [DllImport("ole32.dll")]
        static extern void CoFreeUnusedLibraries();

        /// <summary>
        /// After disposing, pending messages are pumped and COM is asked to unload in-process DLLs
        /// that report they can be unloaded, before the base class tears down the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                Application.DoEvents();
                CoFreeUnusedLibraries();
            }
            finally
            {
                // The finally block ensures the base dispose runs even if pumping messages or
                // unloading throws.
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
            // Kept so that Print and Zoom can call ExecWB on it directly.
            axIWebBrowser2 = (InternetExplorer)nativeActiveXObject;
        }

        protected override void DetachInterfaces()
        {
            if (null != axIWebBrowser2)
            {
                // Releases this wrapper's reference to the native object before the base class
                // detaches its own.
                Marshal.ReleaseComObject(axIWebBrowser2);
            }
            base.DetachInterfaces();
            axIWebBrowser2 = null;
        }

        #region Printing
        /// <summary>
        /// A key under HKEY_CURRENT_USER; IE reads its print header, footer and margins from here.
        /// </summary>
        private string strKey = "Software\\Microsoft\\Internet Explorer\\PageSetup";
        /// <summary>
        /// Guards Print against re-entry and is reset in Print's finally block.
        /// </summary>
        private bool printing;

        /// <summary>
        /// Values found before the current print, kept only until Print restores them.
        /// </summary>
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

        /// <summary>
        /// Page setup for the next print; null leaves IE's own value. Margins are in inches, as IE
        /// keeps them.
        /// </summary>
        public string Header { get; set; }
        public string Footer { get; set; }
        public string MarginLeft { get; set; }
        public string MarginTop { get; set; }
        public string MarginRight { get; set; }
        public string MarginBottom { get; set; }

        /// <summary>
        /// Prints the page with the page setup above and waits until IE has spooled it; IE's own
        /// page setup is put back afterwards. A second call while printing does nothing.
        /// </summary>
        public void Print(bool showDialog)
        {
            if (printing)
            {
                return;
            }
            printing = true;
            // CreateSubKey opens the key and creates it if it is absent, so the writes below have
            // a target.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(strKey);
            try
            {
                // Each call returns the registry value as it was before the change, or null if no
                // value existed.
                oldHeader = SetPageSetup(key, "header", Header);
                oldFooter = SetPageSetup(key, "footer", Footer);
                oldMarginLeft = SetPageSetup(key, "margin_left", MarginLeft);
                oldMarginTop = SetPageSetup(key, "margin_top", MarginTop);
                oldMarginRight = SetPageSetup(key, "margin_right", MarginRight);
                oldMarginBottom = SetPageSetup(key, "margin_bottom", MarginBottom);

                // Passed by ref as the command input; when showDialog is true, the user sees IE's
                // print dialog first.
                object waitForCompletion = PRINT_WAITFORCOMPLETION;
                object dummy = null;
                ((Legal.MS.TLB.IE.IWebBrowser2)axIWebBrowser2).ExecWB(Legal.MS.TLB.IE.OLECMDID.OLECMDID_PRINT,
                    showDialog ? Legal.MS.TLB.IE.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER : Legal.MS.TLB.IE.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER,
                    ref waitForCompletion, ref dummy);
            }
            finally
            {
                // Runs the restore whether printing succeeded or threw, so a failed print does not
                // leave the caller's page setup behind in IE.
                RestorePageSetup(key, "header", Header, oldHeader);
                RestorePageSetup(key, "footer", Footer, oldFooter);
                RestorePageSetup(key, "margin_left", MarginLeft, oldMarginLeft);
                RestorePageSetup(key, "margin_top", MarginTop, oldMarginTop);
                RestorePageSetup(key, "margin_right", MarginRight, oldMarginRight);
                RestorePageSetup(key, "margin_bottom", MarginBottom, oldMarginBottom);
                key.Close();
                printing = false;
            }
        }

        // OLECMDID_PRINT's input flag that makes ExecWB return only when the print job is done.
        private const int PRINT_WAITFORCOMPLETION = 2;

        /// <summary>
        /// Writes only when the caller supplied a value; null leaves IE's setting untouched.
        /// </summary>
        private static object SetPageSetup(RegistryKey key, string name, string value)
        {
            object old = key.GetValue(name);
            if (value != null)
            {
                key.SetValue(name, value);
            }
            return old;
        }

        /// <summary>
        /// Example: a MarginLeft of "0.5" with no prior value is written for the print and then
        /// deleted, leaving the key as it was; a null value was never written, so nothing is
        /// restored for it.
        /// </summary>
        private static void RestorePageSetup(RegistryKey key, string name, string value, object old)
        {
            if (value == null)
            {
                return;
            }
            if (old != null)
            {
                key.SetValue(name, old);
            }
            else
            {
                key.DeleteValue(name, false);
            }
        }
        #endregion Printing

        /// <summary>
        /// Sends OLECMDID_ZOOM with the factor as input; any exception from ExecWB is swallowed, so
        /// Zoom does not throw from this call.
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
