// Stand-in for MSHTML's element collection (IHTMLElementCollection), renamed into Legal.MS.TLB.HTML: a
// snapshot of element nodes. item(name, index) takes a position, or an id or name that gives the element,
// the index-th match, or (with no index and several matches) a collection of the matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HtmlAgilityPack;

namespace Legal.MS.TLB.HTML
{
    internal class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly HTMLDocument owner;
        private readonly List<HtmlNode> nodes;

        internal HTMLElementCollection(HTMLDocument owner, IEnumerable<HtmlNode> nodes)
        {
            this.owner = owner;
            this.nodes = nodes.ToList();
        }

        internal static HTMLElementCollection ByTagName(HTMLDocument owner, HtmlNode root, string tagName)
        {
            IEnumerable<HtmlNode> nodes = tagName == "*"
                ? root.Descendants().Where(n => n.NodeType == HtmlNodeType.Element)
                : root.Descendants(tagName.ToLowerInvariant());
            return new HTMLElementCollection(owner, nodes);
        }

        public int length
        {
            get { return nodes.Count; }
        }

        public object item(object name, object index)
        {
            string key = name as string;
            if (key == null)
                return At(nodes, Convert.ToInt32(name));
            List<HtmlNode> matches = nodes.Where(n => n.GetAttributeValue("id", null) == key || n.GetAttributeValue("name", null) == key).ToList();
            if (index != null && !(index is Missing))
                return At(matches, Convert.ToInt32(index));
            if (matches.Count > 1)
                return new HTMLElementCollection(owner, matches);
            return At(matches, 0);
        }

        private object At(List<HtmlNode> list, int i)
        {
            return i >= 0 && i < list.Count ? owner.Wrap(list[i]) : null;
        }
    }

    /// <summary>The frames and iframes of a page; each item is a window that loads the frame's src.</summary>
    internal class HTMLFramesCollection : IHTMLFramesCollection2
    {
        private readonly HTMLDocument owner;
        private readonly List<HtmlNode> nodes;

        internal HTMLFramesCollection(HTMLDocument owner, IEnumerable<HtmlNode> nodes)
        {
            this.owner = owner;
            this.nodes = nodes.ToList();
        }

        public int length
        {
            get { return nodes.Count; }
        }

        public object item(ref object pvarIndex)
        {
            string key = pvarIndex as string;
            int i = key == null ? Convert.ToInt32(pvarIndex) : nodes.FindIndex(n => n.GetAttributeValue("name", null) == key);
            if (i < 0 || i >= nodes.Count)
                return null;
            HtmlNode frame = nodes[i];
            return new HTMLWindow(owner, frame.GetAttributeValue("name", ""), new Uri(owner.Resolve(frame.GetAttributeValue("src", ""))));
        }
    }

    /// <summary>A page's window, or a frame's window whose document is loaded from the frame's src.</summary>
    internal class HTMLWindow : IHTMLWindow2
    {
        private readonly HTMLDocument page;
        private readonly Uri src;
        private HTMLDocument frameDocument;

        internal HTMLWindow(HTMLDocument page, string name, Uri src)
        {
            this.page = page;
            this.name = name;
            this.src = src;
        }

        public IHTMLDocument2 document
        {
            get
            {
                if (src == null)
                    return page;
                if (frameDocument == null)
                    frameDocument = HTMLDocument.Load(src);
                return frameDocument;
            }
        }

        public string name { get; private set; }
    }
}
