// Stand-in for MSHTML's element objects (IHTMLElement, IHTMLElement2, IHTMLElement3), renamed into
// Legal.MS.TLB.HTML: one HtmlAgilityPack node of an HTMLDocument. No script runs here, so FireEvent runs no
// handler and reports the event as not cancelled.
using System.Linq;
using HtmlAgilityPack;

namespace Legal.MS.TLB.HTML
{
    internal class HTMLElementClass : IHTMLElement, IHTMLElement2, IHTMLElement3
    {
        internal HTMLElementClass(HTMLDocument owner, HtmlNode node)
        {
            Owner = owner;
            Node = node;
        }

        protected HTMLDocument Owner { get; private set; }

        internal HtmlNode Node { get; private set; }

        /// <summary>The attribute's value with entities decoded, or null when it is absent.</summary>
        protected string Attr(string name)
        {
            HtmlAttribute a = Node.Attributes[name];
            return a == null ? null : a.DeEntitizeValue;
        }

        /// <summary>The form that holds this element, or null.</summary>
        protected HTMLFormElementClass Form
        {
            get
            {
                HtmlNode form = Node.Ancestors("form").FirstOrDefault();
                return form == null ? null : new HTMLFormElementClass(Owner, form);
            }
        }

        public string innerHTML
        {
            get { return Node.InnerHtml; }
        }

        public string outerHTML
        {
            get { return Node.OuterHtml; }
        }

        public string innerText
        {
            get { return HtmlEntity.DeEntitize(Node.InnerText); }
        }

        public string outerText
        {
            get { return innerText; }
        }

        public string tagName
        {
            get { return Node.Name.ToUpperInvariant(); }
        }

        public string title
        {
            get { return Attr("title") ?? ""; }
        }

        public virtual void click()
        {
            // A button submits its form unless its type says otherwise.
            string type = (Attr("type") ?? "submit").ToLowerInvariant();
            if (Node.Name == "button" && type == "submit" && Form != null)
                Form.Submit(Node);
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return HTMLElementCollection.ByTagName(Owner, Node, v);
        }

        public bool FireEvent(string bstrEventName, ref object pvarEventObject)
        {
            return true;
        }
    }

    internal class HTMLAnchorElementClass : HTMLElementClass, IHTMLAnchorElement
    {
        internal HTMLAnchorElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public string href
        {
            get { string h = Attr("href"); return h == null ? "" : Owner.Resolve(h); }
        }
    }

    internal class HTMLScriptElementClass : HTMLElementClass, IHTMLScriptElement
    {
        internal HTMLScriptElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public string text
        {
            get { return Node.InnerHtml; }
            set
            {
                Node.RemoveAllChildren();
                Node.AppendChild(Owner.Dom.CreateTextNode(value));
            }
        }
    }
}
