using System;
using Microsoft.Win32;

namespace Legal.UI.Util.Print.Html
{
    /// <summary>
    /// One page of a batch print (HtmlBatchPrinter): a file or URL (Uri), or else markup
    /// (DocumentText), with the page setup it is printed with. A null header, footer or margin
    /// leaves IE's own; margins are in inches.
    /// </summary>
    public class HtmlPrintItem
    {
        private const string PageSetupKey = "Software\\Microsoft\\Internet Explorer\\PageSetup";

        public Uri Uri { get; set; }
        public string DocumentText { get; set; }
        public string Header { get; set; }
        public string Footer { get; set; }
        public string MarginLeft { get; set; }
        public string MarginTop { get; set; }
        public string MarginRight { get; set; }
        public string MarginBottom { get; set; }

        /// <summary>
        /// Clears the footer of IE's page setup, and the header too when header is true, so that
        /// pages printed without a footer of their own carry none.
        /// </summary>
        public static void deleteFooter(bool header)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PageSetupKey))
            {
                key.SetValue("footer", string.Empty);
                if (header)
                {
                    key.SetValue("header", string.Empty);
                }
            }
        }
    }
}
