// Stand-in for MSHTML's HTMLDocument coclass, renamed into Legal.MS.TLB.HTML: a page parsed with
// HtmlAgilityPack, with the URL and character set it was loaded with. `new HTMLDocument()` is an empty,
// uninitialized document. Collections are snapshots of the DOM, not live.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Legal.MS.TLB.HTML
{
    public class HTMLDocument : IHTMLDocument2
    {
        static HTMLDocument()
        {
            // Parses forms as elements that hold their fields, as a browser does.
            HtmlNode.ElementsFlags.Remove("form");
        }

        private readonly string state;

        public HTMLDocument()
            : this(new HtmlDocument(), null, Encoding.UTF8, "uninitialized")
        {
        }

        private HTMLDocument(HtmlDocument dom, Uri url, Encoding encoding, string state)
        {
            Dom = dom;
            Url = url;
            Encoding = encoding;
            this.state = state;
        }

        internal HtmlDocument Dom { get; private set; }

        internal Uri Url { get; private set; }

        /// <summary>The page's character set, used to encode submitted fields.</summary>
        internal Encoding Encoding { get; private set; }

        /// <summary>Reads a page from a file or a web server.</summary>
        internal static HTMLDocument Load(Uri url)
        {
            byte[] bytes;
            if (url.IsFile)
                bytes = File.ReadAllBytes(url.LocalPath);
            else
                using (WebClient client = new WebClient())
                    bytes = client.DownloadData(url);

            int bom;
            Encoding encoding = FromByteOrderMark(bytes, out bom);
            if (encoding == null)
            {
                Match m = Regex.Match(Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 4096)),
                    @"<meta[^>]+charset\s*=\s*[""']?([-\w]+)", RegexOptions.IgnoreCase);
                try
                {
                    encoding = m.Success ? Encoding.GetEncoding(m.Groups[1].Value) : Encoding.UTF8;
                }
                catch (ArgumentException)
                {
                    encoding = Encoding.UTF8;
                }
            }
            HtmlDocument dom = new HtmlDocument();
            dom.LoadHtml(encoding.GetString(bytes, bom, bytes.Length - bom));
            return new HTMLDocument(dom, url, encoding, "complete");
        }

        private static Encoding FromByteOrderMark(byte[] b, out int length)
        {
            length = 3;
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
                return new UTF8Encoding(false);
            length = 2;
            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
                return Encoding.Unicode;
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
                return Encoding.BigEndianUnicode;
            length = 0;
            return null;
        }

        /// <summary>A URL of the page made absolute against the page's own URL.</summary>
        internal string Resolve(string url)
        {
            Uri uri;
            if (Url != null && Uri.TryCreate(Url, url ?? "", out uri))
                return uri.AbsoluteUri;
            return url ?? "";
        }

        /// <summary>The DOM object for an element node, by its tag.</summary>
        internal object Wrap(HtmlNode node)
        {
            switch (node.Name)
            {
                case "form": return new HTMLFormElementClass(this, node);
                case "input": return new HTMLInputElementClass(this, node);
                case "select": return new HTMLSelectElementClass(this, node);
                case "option": return new HTMLOptionElementClass(this, node);
                case "a": return new HTMLAnchorElementClass(this, node);
                case "script": return new HTMLScriptElementClass(this, node);
                default: return new HTMLElementClass(this, node);
            }
        }

        public string title
        {
            get
            {
                HtmlNode t = Dom.DocumentNode.Descendants("title").FirstOrDefault();
                return t == null ? "" : HtmlEntity.DeEntitize(t.InnerText).Trim();
            }
        }

        /// <summary>
        /// Only "uninitialized" (a new document) or "complete" (after the synchronous Load) occur
        /// here, whereas MSHTML also reports "loading" and "interactive" while a page loads.
        /// </summary>
        public string readyState
        {
            get { return state; }
        }

        public IHTMLElementCollection all
        {
            get { return new HTMLElementCollection(this, Dom.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element)); }
        }

        public IHTMLElementCollection forms
        {
            get { return getElementsByTagName("form"); }
        }

        public IHTMLElementCollection scripts
        {
            get { return getElementsByTagName("script"); }
        }

        public IHTMLFramesCollection2 frames
        {
            get { return new HTMLFramesCollection(this, Dom.DocumentNode.Descendants().Where(n => n.Name == "frame" || n.Name == "iframe")); }
        }

        public IHTMLWindow2 parentWindow
        {
            get { return new HTMLWindow(this, "", null); }
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return HTMLElementCollection.ByTagName(this, Dom.DocumentNode, v);
        }
    }
}
