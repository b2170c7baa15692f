/*
 * Parses the text of an HTML style block into one rule per line, lets callers read and change each
 * rule's properties, and writes the rules back out as text. HtmlStyle splits the text into
 * trimmed, non-empty lines and hands each line to an HtmlStyleItem. Each item keeps a selector and
 * a case-insensitive property map. GetInnerText joins each item's GetLine output with CRLF. A rule
 * is parsed only when it sits entirely on one line.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Legal.Tokinet.Anken.Shinsei
{
    internal class HtmlStyle
    {
        /// <summary>
        /// Created on first access through Styles, so callers never see a null list.
        /// </summary>
        List<HtmlStyleItem> _styles = null;

        /// <summary>
        /// Appends to the existing list and does not clear it, so calling this twice duplicates
        /// rules. Lines without a usable brace pair still become items, with a null Selector, and
        /// GetInnerText later drops them.
        /// </summary>
        public void SetInnerText(string text)
        {
            using (StringReader reader = new StringReader(text))
            {
                string line = string.Empty;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (!string.IsNullOrEmpty(line))
                    {
                        var item = new HtmlStyleItem();
                        item.SetLine(line);
                        this.Styles.Add(item);
                    }
                }
            }

        }

        public string GetInnerText()
        {
            var ret = string.Empty;

            foreach (var item in this.Styles)
            {
                var line = item.GetLine();
                if (!string.IsNullOrEmpty(line))
                {
                    ret += line + "\r\n";
                }
            }

            return ret;
        }

        public List<HtmlStyleItem> Styles
        {
            get
            {
                if (_styles == null)
                {
                    _styles = new List<HtmlStyleItem>();
                }

                return _styles;
            }

        }
    }

    internal class HtmlStyleItem
    {
        private Dictionary<string, string> _styles = null;

        /// <summary>
        /// Uses the first "{" and the first "}". For example, "body { font-size: 10pt; color: red
        /// }" gives Selector "body" and {font-size: 10pt, color: red}. Pieces without exactly one
        /// colon are skipped, such as a value containing "http:". A repeated key overwrites the
        /// earlier value.
        /// </summary>
        public void SetLine(string line)
        {
            var i1 = line.IndexOf("{", 0,System.StringComparison.OrdinalIgnoreCase);
            var i2 = line.IndexOf("}", 0, System.StringComparison.OrdinalIgnoreCase);

            if (i1 >= 0 && i2 >= 0 && i2 > i1)
            {
                this.Selector = line.Substring(0, i1).Trim();

                var val = line.Substring(i1 + 1, i2 - i1 - 1);

                foreach (var item in val.Split(';'))
                {                            
                    var strArray = item.Split(':');
                    if (strArray != null && strArray.Count<string>() == 2)
                    {
                        this.Styles[strArray[0].Trim()] = strArray[1].Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Returns empty when there is no selector or no properties, so such rules vanish from the
        /// output. Otherwise it produces text like "body{font-size:10pt; color:red; }".
        /// </summary>
        public string GetLine()
        {
            if (string.IsNullOrEmpty(this.Selector))
            {
                return string.Empty;
            }

            string str = string.Empty;
            foreach (var item in this.Styles.Keys)
            {
                str = str + item + ":" + this.Styles[item] + "; ";
            }

            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            return this.Selector + "{" + str + "}";
        }

        public string Selector { get; set; }

        /// <summary>
        /// Returns empty for a missing key because the dictionary's KeyNotFoundException is caught.
        /// </summary>
        public string GetValue(string key)
        {
            try
            {
                return this.Styles[key];
            }
            catch
            { }
            return string.Empty;
        }

        public Dictionary<string, string> Styles
        {
            get
            {
                if (_styles == null)
                {
                    // Keys compare case-insensitively, so "Font-Size" and "font-size" share one
                    // entry.
                    _styles = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                }

                return _styles;
            }
        }
    }
}
