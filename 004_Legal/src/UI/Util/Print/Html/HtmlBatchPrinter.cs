using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Legal.UI.Controls;

namespace Legal.UI.Util.Print.Html
{
    /// <summary>
    /// Prints a list of pages (PrintItems) one after another on the chosen printer, through one
    /// hidden IE browser, without a print dialog. IE prints on the default printer, so the chosen
    /// printer is made the default for the run and the old default is put back afterwards.
    /// </summary>
    public class HtmlBatchPrinter : IDisposable
    {
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetDefaultPrinter(string name);

        private readonly List<HtmlPrintItem> printItems = new List<HtmlPrintItem>();
        private LWebBrowser browser;

        public HtmlBatchPrinter()
        {
            CurrentPrinter = new PrinterSettings().PrinterName;
        }

        /// <summary>
        /// The names of the installed printers.
        /// </summary>
        public List<string> PrinterList
        {
            get
            {
                List<string> list = new List<string>();
                foreach (string name in PrinterSettings.InstalledPrinters)
                {
                    list.Add(name);
                }
                return list;
            }
        }

        /// <summary>
        /// The printer to print on; the default printer at first.
        /// </summary>
        public string CurrentPrinter { get; set; }

        public List<HtmlPrintItem> PrintItems
        {
            get { return printItems; }
        }

        /// <summary>
        /// Lets the user choose the printer; owner is the window handle of the dialog's owner, or
        /// IntPtr.Zero.
        /// </summary>
        public void ShowPrinterSetting(IntPtr owner)
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.UseEXDialog = true;
                if (!string.IsNullOrEmpty(CurrentPrinter))
                {
                    dialog.PrinterSettings.PrinterName = CurrentPrinter;
                }
                DialogResult result = (owner == IntPtr.Zero) ? dialog.ShowDialog() : dialog.ShowDialog(new OwnerWindow(owner));
                if (result == DialogResult.OK)
                {
                    CurrentPrinter = dialog.PrinterSettings.PrinterName;
                }
            }
        }

        /// <summary>
        /// Loads and prints every item in order, each with its own page setup.
        /// </summary>
        public void Print()
        {
            if (browser == null)
            {
                browser = new LWebBrowser();
            }
            string defaultPrinter = new PrinterSettings().PrinterName;
            bool switchPrinter = !string.IsNullOrEmpty(CurrentPrinter) && CurrentPrinter != defaultPrinter;
            if (switchPrinter)
            {
                SetDefaultPrinter(CurrentPrinter);
            }
            try
            {
                foreach (HtmlPrintItem item in printItems)
                {
                    Load(item);
                    browser.Header = item.Header;
                    browser.Footer = item.Footer;
                    browser.MarginLeft = item.MarginLeft;
                    browser.MarginTop = item.MarginTop;
                    browser.MarginRight = item.MarginRight;
                    browser.MarginBottom = item.MarginBottom;
                    browser.Print(false);
                }
            }
            finally
            {
                if (switchPrinter)
                {
                    SetDefaultPrinter(defaultPrinter);
                }
            }
        }

        /// <summary>
        /// Shows the item in the browser and returns once the page is loaded.
        /// </summary>
        private void Load(HtmlPrintItem item)
        {
            bool completed = false;
            WebBrowserDocumentCompletedEventHandler handler = delegate { completed = true; };
            browser.DocumentCompleted += handler;
            try
            {
                if (item.Uri != null)
                {
                    browser.Navigate(item.Uri);
                }
                else
                {
                    browser.DocumentText = item.DocumentText ?? string.Empty;
                }
                while (!completed || browser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                browser.DocumentCompleted -= handler;
            }
        }

        public void Dispose()
        {
            if (browser != null)
            {
                browser.Dispose();
                browser = null;
            }
        }

        private class OwnerWindow : IWin32Window
        {
            private readonly IntPtr handle;

            public OwnerWindow(IntPtr handle)
            {
                this.handle = handle;
            }

            public IntPtr Handle
            {
                get { return handle; }
            }
        }
    }
}
