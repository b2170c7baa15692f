// Stand-in for MSHTML's form element (IHTMLFormElement), renamed into Legal.MS.TLB.HTML. submit() does what a
// browser does: it collects the form's successful fields, encodes them in the page's character set as
// application/x-www-form-urlencoded, and sends them with the form's method (GET or POST) to its action URL
// (made absolute against the page's URL; an empty action is the page itself). The response is read and
// dropped: there is no window to show it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using HtmlAgilityPack;

namespace Legal.MS.TLB.HTML
{
    internal class HTMLFormElementClass : HTMLElementClass, IHTMLFormElement
    {
        internal HTMLFormElementClass(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public string action
        {
            get { return Attr("action") ?? ""; }
        }

        public void submit()
        {
            Submit(null);
        }

        /// <summary>Submits the form; a clicked submit button (submitter) sends its own name and value too.</summary>
        internal void Submit(HtmlNode submitter)
        {
            Encoding encoding = Owner.Encoding is UnicodeEncoding ? Encoding.UTF8 : Owner.Encoding;
            string query = string.Join("&", Fields(submitter).Select(f =>
                HttpUtility.UrlEncode(f.Key, encoding) + "=" + HttpUtility.UrlEncode(f.Value, encoding)));
            string url = Owner.Resolve(action);
            WebRequest request;
            if ((Attr("method") ?? "get").ToLowerInvariant() == "post")
            {
                request = WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.ASCII.GetBytes(query);
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream())
                    s.Write(body, 0, body.Length);
            }
            else
            {
                int q = url.IndexOf('?');
                request = WebRequest.Create((q < 0 ? url : url.Substring(0, q)) + "?" + query);
            }
            using (WebResponse response = request.GetResponse())
            using (Stream s = response.GetResponseStream())
                s.CopyTo(Stream.Null);
        }

        private IEnumerable<KeyValuePair<string, string>> Fields(HtmlNode submitter)
        {
            foreach (HtmlNode n in Node.Descendants())
            {
                HtmlAttribute nameAttr = n.Attributes["name"];
                if (nameAttr == null || n.Attributes["disabled"] != null)
                    continue;
                string name = nameAttr.DeEntitizeValue;
                switch (n.Name)
                {
                    case "input":
                        HTMLInputElementClass input = new HTMLInputElementClass(Owner, n);
                        string type = input.type;
                        if (type == "submit" || type == "image" || type == "button" || type == "reset" || type == "file")
                        {
                            if (n == submitter && type == "submit")
                                yield return new KeyValuePair<string, string>(name, input.value);
                            continue;
                        }
                        if ((type == "checkbox" || type == "radio") && !input.@checked)
                            continue;
                        yield return new KeyValuePair<string, string>(name, input.value);
                        break;
                    case "button":
                        if (n == submitter)
                            yield return new KeyValuePair<string, string>(name, n.GetAttributeValue("value", ""));
                        break;
                    case "textarea":
                        yield return new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(n.InnerText));
                        break;
                    case "select":
                        List<HtmlNode> options = n.Descendants("option").ToList();
                        List<HtmlNode> selected = options.Where(o => o.Attributes["selected"] != null).ToList();
                        if (selected.Count == 0 && n.Attributes["multiple"] == null && options.Count > 0)
                            selected.Add(options[0]);
                        foreach (HtmlNode o in selected)
                            yield return new KeyValuePair<string, string>(name, new HTMLOptionElementClass(Owner, o).Value);
                        break;
                }
            }
        }
    }
}
