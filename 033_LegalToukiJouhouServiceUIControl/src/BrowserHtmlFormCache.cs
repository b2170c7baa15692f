/*
 * Captures an HTML form's input names and values, the page cookie and a target URL, and can later
 * resend them as a urlencoded POST. The public constructor reads the live form. Load creates an
 * empty instance and fills it from XML through InternalizeFrom, which routes each child element to
 * ParseFrom. ExternalizeTo writes the same three element names that ParseFrom reads, so a saved
 * file loads back into the same fields. PostForm uses whatever Url, Cookie and Contents hold,
 * whether they were captured or loaded.
 */
using System;
using System.Text;
using Legal.Util.Externalization;
using System.Net;
using System.Windows.Forms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using System.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class BrowserHtmlFormCache : IXStreamable
    {
        public const string TN_BrowserHtmlForm = "BrowserHtmlForm";
        /// <summary>
        /// These names are written by ExternalizeTo and matched in ParseFrom; renaming one stops
        /// files saved earlier from loading into that field.
        /// </summary>
        private const string TN_Url = "Url";
        private const string TN_Cookie = "Cookie";
        private const string TN_Contents = "Contents";
        private string _url;
        private string _cookie;
        private NVCollection _contents = new NVCollection();

        /// <summary>
        /// Lets Load and subclasses create an empty instance to fill from XML; Url and Cookie stay
        /// null until ParseFrom sets them.
        /// </summary>
        protected BrowserHtmlFormCache()
        {
        }

        public BrowserHtmlFormCache(HtmlElement form, string url)
        {
            // With a null form nothing is captured: Url and Cookie stay null and Contents stays
            // empty.
            if (form != null)
            {
                this._url = url;
                this._cookie = form.Document.Cookie;
                foreach (HtmlElement item in HtUtil.GetInputElements(form))
                {
                    string value = HtUtil.GetAttrValue(item);
                    // A missing attribute value is stored as an empty string, so the later Split
                    // calls in PostForm and NVCollection.ExternalizeTo do not meet null.
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    // Add appends rather than replaces, so inputs that share a name, such as two
                    // fields x with 1 and 2, are kept together as x = "1,2".
                    this.Contents.Add(item.Name, value);
                }
            }
        }

        public string Url
        {
            get { return this._url; }
        }

        public string Cookie
        {
            get { return this._cookie; }
        }

        public NVCollection Contents
        {
            get { return this._contents; }
        }

        public static BrowserHtmlFormCache Load(string fileName)
        {
            BrowserHtmlFormCache temp = new BrowserHtmlFormCache();
            Load(fileName, temp);
            return temp;
        }

        public static void Load(string fileName, BrowserHtmlFormCache cache)
        {
            ExternalizationUtil.InternalizeXmlFrom(fileName, cache);
        }

        public void Save(string fileName)
        {
            ExternalizationUtil.ExternalizeXmlTo(this, fileName,
                TN_BrowserHtmlForm, true);
        }

        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            ExternalizationUtil.ExternalizeElement(target,
                TN_Url, this.Url);
            ExternalizationUtil.ExternalizeElement(target,
                TN_Cookie, this.Cookie);
            ExternalizationUtil.ExternalizeElement(target,
                TN_Contents, this.Contents);
        }

        private void ParseFrom(IXInternalizeStreamElement es)
        {
            // Elements with any other name are ignored.
            switch (es.ElementName)
            {
                case TN_Url:
                    this._url = es.ReadString();
                    break;
                case TN_Cookie:
                    this._cookie = es.ReadString();
                    break;
                // Contents is cleared first so that reloading into an existing instance replaces
                // its entries instead of merging with them.
                case TN_Contents:
                    this._contents.Clear();
                    this._contents.InternalizeFrom(es);
                    break;
            }
        }

        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            ExternalizationUtil.ParseFrom(source, this.ParseFrom);
        }

        public WebResponse PostForm()
        {
            string postData = string.Empty;
            for (int i = 0; i < this.Contents.Count; i++)
            {
                string key = this.Contents.GetKey(i);
                string value = this.Contents.Get(i);
                // Get returns all values of a key joined by commas, so splitting turns x = "1,2"
                // back into x=1&x=2; a single value that itself contains a comma is also sent as
                // separate pairs.
                foreach (string valueitem in value.Split(','))
                {
                    if (string.IsNullOrEmpty(postData))
                    {
                        // Keys and values are URL encoded before they are joined.
                        postData = (Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(valueitem));
                    }
                    else
                    {
                        postData += "&" + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(valueitem);
                    }
                }
            }

            // Convert the params into a byte array
            byte[] data = Encoding.ASCII.GetBytes(postData);

            //
            // Create a CookieContainer that represents the cookies saved 
            // by IE.
            CookieContainer cookies = new CookieContainer();
            // document.cookie separates pairs with semicolons, while SetCookies expects commas, so
            // "a=1; b=2" becomes "a=1, b=2". Url and Cookie must both be set at this point.
            cookies.SetCookies(new Uri(this.Url), this.Cookie.Replace(';', ','));

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.Url);

            // Set the cookie container
            req.CookieContainer = cookies;

            // Set the request properties
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            // EscapeDataString outputs only ASCII, so the ASCII encoding loses nothing and the
            // byte count equals the character count. ContentLength must be set before
            // GetRequestStream is called.
            req.ContentLength = data.Length;

            // Write the data to the request stream.
            using (Stream stream = req.GetRequestStream())
            {
                // The stream is closed before GetResponse so that the body is complete. The caller
                // owns the returned response and must dispose it, as LogoutCache.Logout does.
                stream.Write(data, 0, data.Length);
            }

            // Get the response
            return req.GetResponse();
        }
    }
}
