/*
 * Wraps one selection-page link, keeping its href and outer HTML and deriving values from both.
 * The code, site and koaza values are parsed from a callNextProc call in the href by the nested
 * JSArgParser, afresh on every getter call. The visible text becomes a TJSCharString by tokenizing
 * the outer HTML, with each IMG turned into a bitmap character keyed by a code taken from its file
 * name. That result is built once and cached.
 */
using System;
using Legal.ToukiJouhouService.DataModel;
using System.Text.RegularExpressions;
using Legal.ToukiJouhouService.UI.Controls.XmlParser;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator
{
    public class TJSWdSyozaiLinkItem
    {
        private string _href;
        private string _outerHtml;
        /// <summary>
        /// Filled on the first read of TJSCharStringValue; _outerHtml is set only in the
        /// constructor, so the cache never needs resetting.
        /// </summary>
        private TJSCharString _tjstrCache;

        public TJSWdSyozaiLinkItem(string href, string outerHtml)
        {
            this._href = href;
            this._outerHtml = outerHtml;
        }

        private class JSArgParser
        {
            public JSArgParser(string hrefValue)
            {
                this.Parse(hrefValue);
            }

            private void Parse(string hrefValue)
            {
                // Quotes around each number are optional, whitespace may follow each comma, and
                // the last two arguments match only as a pair. For the example below, the groups
                // are code 11015178, site 195, koaza 4097 and link 81673283.
                string regex = @"JavaScript:callNextProc\(\s*'?(?<code>\d+)'?\s*,\s*'?(?<site>\d+)'?(,\s*'?(?<koaza>\d+)'?\s*,\s*'?(?<link>\d+)'?)?";
                Match match = System.Text.RegularExpressions.Regex.Match(hrefValue,
                    regex,
                    RegexOptions.IgnoreCase);

                // Without a match every property stays null, so GetTibanItem returns null for
                // links that are not callNextProc calls.
                if (match.Success)
                {
                    //イメージはこれでも良い
                    //callNextProc(11015178, 195, 4097, 81673283)
                    this.SiteCode = match.Groups["site"].Value;
                    this.TibanCodeItem = match.Groups["code"].Value;
                    // Group.Length is 0 when the optional pair did not match, which leaves
                    // KoazaCode and Link null for two-argument calls.
                    if (match.Groups["koaza"].Length > 0)
                    {
                        this.KoazaCode = match.Groups["koaza"].Value;
                        this.Link = match.Groups["link"].Value;
                    }
                }
            }

            public string SiteCode { get; set; }

            /// <summary>
            /// 今、取得したTibanCode
            /// </summary>
            public string TibanCodeItem { get; set; }

            public string KoazaCode { get; set; }

            public string Link { get; set; }
        }

        #region 基本情報
        /// <summary>
        /// 物件リンクのHref
        /// </summary>
        public string HRef
        {
            get { return this._href; }
        }

        /// <summary>
        /// 物件リンクのOuttHtml
        /// </summary>
        public string OuterHtml
        {
            get { return this._outerHtml; }
        }

        public TJSCharString TJSCharStringValue
        {
            get
            {
                if ((this._tjstrCache == null))
                {
                    this._tjstrCache = ConvertTJSCharString(this.OuterHtml);
                }
                return this._tjstrCache;
            }
        }

        #endregion

        /// <summary>
        /// Href内のコード情報。例：'11015178'を返す
        /// </summary>
        /// <returns></returns>
        public string GetTibanItem()
        {
            JSArgParser parser = new JSArgParser(this.HRef);
            return parser.TibanCodeItem;
        }

        public string GetSiteCode()
        {
            JSArgParser parser = new JSArgParser(this.HRef);
            return parser.SiteCode;
        }

        public string GetKoazaCode()
        {
            JSArgParser parser = new JSArgParser(this.HRef);
            return parser.KoazaCode;
        }

        private static TJSCharString ConvertTJSCharString(string outerHtml)
        {
            TJSCharString root = new TJSCharString();
            HtmlTokenizer tokenizer = new HtmlTokenizer();
            tokenizer.Source = outerHtml;
            // Text tokens come one character at a time, and whitespace is dropped, so "A B" yields
            // "AB".
            while (!tokenizer.EOF)
            {
                tokenizer.NextToken();
                if (tokenizer.Type == HtmlTokenizer.TokenType.Text)
                {
                    if (!Char.IsWhiteSpace(tokenizer.Chr))
                    {
                        root.Append(tokenizer.Chr);
                    }
                }
                else if (tokenizer.Type == HtmlTokenizer.TokenType.Tag &&
                    "IMG".Equals(tokenizer.TagName, StringComparison.OrdinalIgnoreCase))
                {
                    // Each IMG adds one bitmap character at its position; tags other than IMG add
                    // nothing.
                    string imgsrc = tokenizer.GetAttribute("src");
                    string udccode = ExtractUdcCodeFromUrl(imgsrc);
                    root.AppendBmpChar(udccode);
                }
            }
            return root;
        }

        private static string ExtractUdcCodeFromUrl(string urlString)
        {
            // Captures the hex run before the last two digits. Greedy matching backs off to leave
            // two digits for \d\d, so "abc123.jpg" yields "abc1", which is upper-cased to "ABC1".
            // The dot is unescaped and matches any character.
            string pattern = @"(?<udc>[0-9a-fA-F]*)\d\d.jpg";
            Match match = Regex.Match(urlString, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return match.Groups["udc"].Value.ToUpper();
            }
            else
            {
                // Without a match a fixed code is returned, so the IMG still adds exactly one
                // character.
                return "00000000";
            }
        }
    }
}
