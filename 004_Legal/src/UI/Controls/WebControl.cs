using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Legal.UI.Controls
{
    /// <summary>
    /// The IE browser (LWebBrowser) for WPF screens: shows a page given as a file or URL (Source)
    /// or as markup (DocumentText), runs the page's scripts, hands back its live markup and prints
    /// it. The screen that owns it calls Dispose when it closes.
    /// </summary>
    public class WebControl : UserControl, IDisposable
    {
        private readonly WindowsFormsHost host;
        private readonly LWebBrowser browser;

        public WebControl()
        {
            browser = new LWebBrowser();
            host = new WindowsFormsHost();
            host.Child = browser;
            this.Content = host;
        }

        /// <summary>
        /// The page to show, a file or a URL; each new value navigates to it.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(WebControl),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSourceChanged)));

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            WebControl control = obj as WebControl;
            if (control != null && e.NewValue != null)
            {
                control.browser.Navigate((Uri)e.NewValue);
            }
        }

        /// <summary>
        /// The page to show, as markup; each new value replaces the page.
        /// </summary>
        public static readonly DependencyProperty DocumentTextProperty =
            DependencyProperty.Register("DocumentText", typeof(string), typeof(WebControl),
                new PropertyMetadata(null, new PropertyChangedCallback(OnDocumentTextChanged)));

        public string DocumentText
        {
            get { return (string)GetValue(DocumentTextProperty); }
            set { SetValue(DocumentTextProperty, value); }
        }

        private static void OnDocumentTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            WebControl control = obj as WebControl;
            if (control != null && e.NewValue != null)
            {
                control.browser.DocumentText = (string)e.NewValue;
            }
        }

        /// <summary>
        /// The object the page's scripts reach as window.external.
        /// </summary>
        public static readonly DependencyProperty ObjectForScriptingProperty =
            DependencyProperty.Register("ObjectForScripting", typeof(object), typeof(WebControl),
                new PropertyMetadata(null, new PropertyChangedCallback(OnObjectForScriptingChanged)));

        public object ObjectForScripting
        {
            get { return GetValue(ObjectForScriptingProperty); }
            set { SetValue(ObjectForScriptingProperty, value); }
        }

        private static void OnObjectForScriptingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            WebControl control = obj as WebControl;
            if (control != null)
            {
                control.browser.ObjectForScripting = e.NewValue;
            }
        }

        /// <summary>
        /// Calls a script function of the page; null while no page is loaded.
        /// </summary>
        public object InvokeScript(string scriptName, object[] args)
        {
            System.Windows.Forms.HtmlDocument document = browser.Document;
            if (document == null)
            {
                return null;
            }
            return (args == null) ? document.InvokeScript(scriptName) : document.InvokeScript(scriptName, args);
        }

        /// <summary>
        /// The page's markup as it stands now, with what the user has typed; empty while no page
        /// is loaded.
        /// </summary>
        public string GetCurrentHtmlDocument()
        {
            System.Windows.Forms.HtmlDocument document = browser.Document;
            if (document == null)
            {
                return string.Empty;
            }
            System.Windows.Forms.HtmlElementCollection roots = document.GetElementsByTagName("html");
            return (roots.Count > 0) ? roots[0].OuterHtml : string.Empty;
        }

        /// <summary>
        /// Prints the page, with the print dialog when showDialog is true.
        /// </summary>
        public void Print(bool showDialog)
        {
            browser.Print(showDialog);
        }

        /// <summary>
        /// True while a print runs; the screens keep themselves open until it ends.
        /// </summary>
        public bool Printing
        {
            get { return browser.Printing; }
        }

        public void Dispose()
        {
            host.Child = null;
            browser.Dispose();
            host.Dispose();
        }
    }
}
