// Stand-in for MSHTML's input, select and option elements (IHTMLInputElement, IHTMLSelectElement,
// IHTMLOptionElement), renamed into Legal.MS.TLB.HTML. Their state (value, checked, selected) is kept in the
// node's attributes, which the form's submit() reads.
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Legal.MS.TLB.HTML
{
    internal class HTMLInputElementClass : HTMLElementClass, IHTMLInputElement
    {
        internal HTMLInputElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public string name
        {
            get { return Attr("name") ?? ""; }
        }

        public string value
        {
            get { return Attr("value") ?? (type == "checkbox" || type == "radio" ? "on" : ""); }
            set { Node.SetAttributeValue("value", value); }
        }

        public bool @checked
        {
            get { return Node.Attributes["checked"] != null; }
            set
            {
                if (value)
                    Node.SetAttributeValue("checked", "checked");
                else
                    Node.Attributes.Remove("checked");
            }
        }

        public string type
        {
            get { return (Attr("type") ?? "text").ToLowerInvariant(); }
        }

        /// <summary>
        /// No click event fires here, unlike MSHTML, whose click() raises the element's onclick
        /// before the default action. A reset button does nothing here, where MSHTML would reset
        /// the form's fields.
        /// </summary>
        public override void click()
        {
            HTMLFormElementClass form = Form;
            if ((type == "submit" || type == "image") && form != null)
                form.Submit(Node);
            else if (type == "checkbox")
                @checked = !@checked;
            else if (type == "radio")
            {
                // Checking a radio button unchecks the others of its group.
                HtmlNode scope = form != null ? form.Node : Owner.Dom.DocumentNode;
                foreach (HtmlNode n in scope.Descendants("input").Where(n => n.GetAttributeValue("name", null) == name))
                    n.Attributes.Remove("checked");
                @checked = true;
            }
        }
    }

    internal class HTMLSelectElementClass : HTMLElementClass, IHTMLSelectElement
    {
        internal HTMLSelectElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public int length
        {
            get { return Node.Descendants("option").Count(); }
        }

        public object item(object name, object index)
        {
            return new HTMLElementCollection(Owner, Node.Descendants("option")).item(name, index);
        }
    }

    internal class HTMLOptionElementClass : HTMLElementClass, IHTMLOptionElement
    {
        internal HTMLOptionElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public string text
        {
            get { return Regex.Replace(innerText, @"\s+", " ").Trim(); }
        }

        /// <summary>The value sent with the form: the value attribute, else the text.</summary>
        internal string Value
        {
            get { return Attr("value") ?? text; }
        }

        public bool selected
        {
            get { return Node.Attributes["selected"] != null; }
            set
            {
                HtmlNode select = Node.Ancestors("select").FirstOrDefault();
                // A single-choice list keeps one selected option.
                if (value && select != null && select.Attributes["multiple"] == null)
                    foreach (HtmlNode o in select.Descendants("option"))
                        o.Attributes.Remove("selected");
                if (value)
                    Node.SetAttributeValue("selected", "selected");
                else
                    Node.Attributes.Remove("selected");
            }
        }
    }
}
