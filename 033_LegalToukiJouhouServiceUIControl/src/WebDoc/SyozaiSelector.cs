/*
 * Automates a multi-level pick list in a loaded HTML page so that the clicked entries spell out
 * the target string given to SyozaiSelector. After the start button is clicked, GetList waits out
 * the page's loading text and turns each table cell into a SyozaiItem. Init parses the cell's
 * onclick call for a code and a more-levels flag, and builds its text, including characters drawn
 * as image spans. SelectItem matches the remaining target by text or by code, retries with
 * character rewrites, and lets the user break ties in a dialog. The chosen entry is clicked and
 * its length cut from the target, repeating while it leads further.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Legal.MS.IE.WinForms;
using Legal.Util;
using Legal.Util.ToukiJouhouService;
using Legal.ToukiJouhouService.DataModel;
using TJSNavigatorConfig = Legal.ToukiJouhouService.UI.Controls.TJSNavigator.TJSNavigatorConfig;
using Legal.MS.IE.Cache;
using JalsaLia.Util.IO;
using System.IO;
using System.Text.RegularExpressions;
using Legal.ToukiJouhouService.UI.Controls.XmlParser;
using System.Globalization;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    public class SyozaiSelector
    {
        /// <summary>
        /// Keeps the page's start button, the element holding the list, the target string and the
        /// pump used to let the page process events while waiting.
        /// </summary>
        public SyozaiSelector(HtmlElement startbutton, HtmlElement listArea, string syozai, IIEMessagePump messagePump)
        {
            _startbutton = startbutton;
            _listArea = listArea;
            _syozai = syozai;
            _messagePump = messagePump;
        }

        /// <summary>
        /// Walks the levels by display text. Each round reads the current list, picks the entry
        /// whose text prefixes what remains, strips that many characters and clicks the entry.
        /// Returns false as soon as a level has no entries or no match, a cancelled dialog
        /// included, and true once an entry without further levels is clicked.
        /// </summary>
        public bool SelectSyozai()
        {
            HtUtil.ClickOrOnClick(_startbutton);
            // The target gets the same ヶ to ケ unification as the entry texts, so both sides
            // compare alike.
            string syozai = RegularSyozaiItem(_syozai);
            List<SyozaiItem> list = null;
            SyozaiItem item = null;
            do
            {
                list = GetList();
                if (list == null || list.Count <= 0)
                {
                    return false;
                }
                item = SelectItem(list.ToArray(), syozai);
                if (item == null)
                {
                    return false;
                }
                // The target loses as many leading characters as the chosen entry's text is long;
                // with ten characters left and a three-character entry, seven remain for the next
                // level.
                syozai = syozai.Substring(item.TJSCharStringValue.Length);
                HtUtil.ClickOrOnClick(item.Element);
            } while (item.Next);
            return true;
        }

        /// <summary>
        /// Same walk, but with selTibanCodeMode true, entries are matched by their Code against the
        /// start of the target and the code's length is cut; with it false, this behaves like
        /// SelectSyozai().
        /// </summary>
        public bool SelectSyozai(bool selTibanCodeMode)
        {
            HtUtil.ClickOrOnClick(_startbutton);
            string syozai = RegularSyozaiItem(_syozai);
            List<SyozaiItem> list = null;
            SyozaiItem item = null;
            do
            {
                list = GetList();
                if (list == null || list.Count <= 0)
                {
                    return false;
                }
                item = SelectItem(list.ToArray(), syozai, selTibanCodeMode);
                if (item == null)
                {
                    return false;
                }
                syozai = syozai.Substring(selTibanCodeMode ? item.Code.Length : item.TJSCharStringValue.Length);
                HtUtil.ClickOrOnClick(item.Element);
            } while (item.Next);
            return true;
        }

        /// <summary>
        /// Opens the list and visits each first-level entry that leads further, returning to the
        /// first level after each.
        /// </summary>
        public void GetAll()
        {
            HtUtil.ClickOrOnClick(_startbutton);
            GetAllImpl(1);
        }

        /// <summary>
        /// Only level 1 is iterated; a deeper level is loaded by GetList but not descended into.
        /// After each visit, the back button's click is raised and the pump runs until the loading
        /// text leaves the list area, so the next click hits a ready list.
        /// </summary>
        private void GetAllImpl(int level)
        {
            List<SyozaiItem> list = GetList();
            if (level <= 1)
            {
                foreach (SyozaiItem item in list)
                {
                    if (item.Next)
                    {
                        HtUtil.ClickOrOnClick(item.Element);
                        GetAllImpl(level + 1);
                        HtmlElement element = HtUtil.GetButtonElement(_listArea.Document, BTN_MODORU_STR);
                        HtUtil.RaiseOnClick(element);
                        _messagePump.DoPump();
                        while (_listArea.InnerHtml.IndexOf(InnerHtml_LoadingString) >= 0)
                        {
                            _messagePump.DoPump();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches in up to three passes, each run only when the previous one found nothing. The
        /// first compares entry texts with the target as given, the second with private-use and
        /// variant characters rewritten, and the third with kanji digits made full-width. Entry
        /// texts are flattened with the alternative map and have ヶ unified before comparing. An
        /// empty target returns null.
        /// </summary>
        private SyozaiItem SelectItem(SyozaiItem[] items, string remain)
        {
            if (string.IsNullOrEmpty(remain))
            {
                return null;
            }
            List<SyozaiItem> results = new List<SyozaiItem>();
            // 「ヶ」「ケ」揺れ対応
            foreach (SyozaiItem item in items)
            {
                string value = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiUdcAlternativeMap.Instance);
                value = RegularSyozaiItem(value);
                if (remain.StartsWith(value))
                {
                    results.Add(item);
                }
            }
            // 外字揺れ対応
            if (results.Count == 0)
            {
                // Each rewrite swaps single characters, so the target keeps its length, and a
                // match's length still lines up with the unrewritten string that the caller cuts.
                string value2 = FAGaiji2Normal(remain);
                foreach (SyozaiItem item in items)
                {
                    string value = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiUdcAlternativeMap.Instance);
                    value = RegularSyozaiItem(value);
                    if (value2.StartsWith(value))
                    {
                        results.Add(item);
                    }
                }
            }
            // 漢数字/全角数字揺れ対応
            if (results.Count == 0)
            {
                string value3 = Kansuji2ZenArabia(remain);
                foreach (SyozaiItem item in items)
                {
                    string value = item.TJSCharStringValue.ToPlainFixLenString(FASyozaiUdcAlternativeMap.Instance);
                    value = RegularSyozaiItem(value);
                    if (value3.StartsWith(value))
                    {
                        results.Add(item);
                    }
                }
            }
            // Keeps only the longest matches: results1 holds every match of the greatest length,
            // and count says how many. For match lengths 2, 3, 3, the first 3 replaces the 2 and
            // the second 3 raises count to 2, so the dialog is shown; with 2 and 3 alone, the
            // 3-long entry is returned directly. A shorter match after a longer one is ignored.
            List<SyozaiItem> results1 = new List<SyozaiItem>();
            int maxintLenght = -1;
            int len = -1;
            int count = 0;
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].TJSCharStringValue.Length == len)
                {
                    count++;
                    results1.Add(results[i]);
                }
                else if (results[i].TJSCharStringValue.Length > len)
                {
                    maxintLenght = i;
                    len = results[i].TJSCharStringValue.Length;
                    count = 1;
                    results1.Clear();
                    results1.Add(results[i]);
                }
            }
            if (maxintLenght >= 0 && count == 1)
            {
                return results[maxintLenght];
            }
            else if (maxintLenght >= 0 && count > 1)
            {
                SyozaiItem ret = null;
                // Ties go to the user; a cancelled dialog returns null, which ends the caller's
                // walk with false.
                using (SyozaiSelectDialog dlg = new SyozaiSelectDialog(results1, string.Empty))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        ret = dlg.SyozaiItem;
                    }
                }
                return ret;
            }
            return null;
        }
        private SyozaiItem SelectItem(SyozaiItem[] items, string remain, bool selTibanCodeMode)
        {
            if (selTibanCodeMode)//選択辞書準拠モード時
            {
                if (string.IsNullOrEmpty(remain))
                {
                    return null;
                }
                List<SyozaiItem> results = new List<SyozaiItem>();
                foreach (SyozaiItem item in items)
                {
                    string value = item.Code;
                    // Entries without a code are never matched in this mode.
                    if (string.IsNullOrEmpty(value)) continue;
                    if (remain.StartsWith(value))
                    {
                        results.Add(item);
                    }
                }
                // Unlike text matching, every code that prefixes the target counts, not just the
                // longest, so overlapping codes of different lengths also go to the dialog.
                if (results.Count == 1)//候補一つは即決定
                {
                    return results[0];
                }
                else if(results.Count > 1)//候補複数は選択させる
                {
                    SyozaiItem ret = null;
                    // The first candidate's code is passed to the dialog along with all
                    // candidates.
                    using (SyozaiSelectDialog dlg = new SyozaiSelectDialog(results, results[0].Code))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            ret = dlg.SyozaiItem;
                        }
                    }
                    return ret;
                }
                return null;
            }
            else
            {
                return SelectItem(items, remain);
            }
        }

        /// <summary>
        /// Blocks, pumping messages, while the list area's HTML still contains the loading or
        /// processing text. It then builds an item from each TD inside the DIV named tab-all,
        /// keeping only cells whose Init succeeds. An empty list comes back when no cell qualifies.
        /// </summary>
        private List<SyozaiItem> GetList()
        {
            while (_listArea.InnerHtml.IndexOf(InnerHtml_LoadingString) >= 0 || _listArea.InnerHtml.IndexOf(InnerHtml_ProcessingString) >= 0)
            {
                _messagePump.DoPump();
                continue;
            }
            List<SyozaiItem> list = new List<SyozaiItem>();
            HtmlElement divElement = _listArea.GetElementsByTagName(TAGNAME_DIV)["tab-all"];
            HtmlElementCollection elements = divElement.GetElementsByTagName(TAGNAME_TD);
            foreach (HtmlElement element in elements)
            {
                SyozaiItem item = new SyozaiItem(element);
                if (item.Init())
                {
                    list.Add(item);
                }
            }
            return list;
        }

        private static string NormarizeSyozai(string value)
        {
            // Applies ヶ unification, then character rewriting, then digit conversion, in that
            // order.
            return Kansuji2ZenArabia(FAGaiji2Normal(RegularSyozaiItem(value)));
        }

        private static string RegularSyozaiItem(string value)
        {
            // 正規化辞書に存在しない文字への対応
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Replace(KATAKANA_SMALL_KE, KATAKANA_KE);
        }

        private static string FAGaiji2Normal(string value)
        {
            // Rewrites a fixed set of private-use code points and variant kanji to chosen forms
            // with one-for-one character replacements; null or empty input returns unchanged. The
            // replacements run in sequence, so a character produced by an earlier line can be
            // rewritten again by a later one.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // 外字対策
            string value1 = value.Replace('\uE363', '芦');
            value1 = value1.Replace('\uE4B2', '蓬');
            value1 = value1.Replace('\uE47F', '槌');
            value1 = value1.Replace('\uE497', '楢');
            value1 = value1.Replace('惠', '恵');
            value1 = value1.Replace('\uE481', '塚');
            value1 = value1.Replace('\uE260', '桒');
            value1 = value1.Replace('\uE479', '樽');
            value1 = value1.Replace('\uE41F', '葛');
            value1 = value1.Replace('\uE460', '逗');
            value1 = value1.Replace('\uE44A', '鯖');
            value1 = value1.Replace('\uE496', '灘');
            value1 = value1.Replace('\uE4AE', '瞥');
            value1 = value1.Replace('\uE490', '瀞');
            value1 = value1.Replace('\uE488', '堵');

            // 異体字対策
            value1 = value1.Replace('高', '髙');
            value1 = value1.Replace('\uE481', '塚');
            value1 = value1.Replace('塚', '塚');
            value1 = value1.Replace('崎', '﨑');
            value1 = value1.Replace('芋', '荢');
            value1 = value1.Replace('\uE260', '桒');
            value1 = value1.Replace('桑', '桒');
            value1 = value1.Replace('柳', '栁');
            value1 = value1.Replace('瀬', '瀨');
            value1 = value1.Replace('浜', '濵');

            return value1;
        }

        private static string Kansuji2ZenArabia(string value)
        {
            // Maps each of 一 to 九 to its full-width digit, one character for one, so 二丁目 becomes
            // ２丁目 with its length unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            string value1 = value.Replace('一', '１');
            value1 = value1.Replace('二', '２');
            value1 = value1.Replace('三', '３');
            value1 = value1.Replace('四', '４');
            value1 = value1.Replace('五', '５');
            value1 = value1.Replace('六', '６');
            value1 = value1.Replace('七', '７');
            value1 = value1.Replace('八', '８');
            value1 = value1.Replace('九', '９');

            return value1;
        }

        /// <summary>
        /// These texts must match the page: the back button's label, and the loading and processing
        /// markers polled for in the list area.
        /// </summary>
        private const string BTN_MODORU_STR = "戻る";
        private const string InnerHtml_LoadingString = "読み込み中";
        private const string InnerHtml_ProcessingString = "処理中";
        private const string TAGNAME_DIV = "DIV";
        private const string TAGNAME_TD = "TD";
        private const char KATAKANA_SMALL_KE = 'ヶ';
        private const char KATAKANA_KE = 'ケ';

        private HtmlElement _startbutton;
        private HtmlElement _listArea;
        private string _syozai;
        private IIEMessagePump _messagePump;

    }

    /// <summary>
    /// One clickable cell of the list, carrying the code, the more-levels flag and the display text
    /// that Init derives from the cell's HTML; Code and TJSCharStringValue are only set once Init
    /// returns true.
    /// </summary>
    public class SyozaiItem
    {
        public SyozaiItem(HtmlElement td)
        {
            _td = td;
        }

        /// <summary>
        /// Reads the onclick value straight out of the cell's OuterHtml, up to the next double
        /// quote. A call to the next-level function sets Next and a call to the fixed function
        /// leaves it false. Anything else, including no onclick at all, returns false, so GetList
        /// drops the cell.
        /// </summary>
        public bool Init()
        {
            _next = false;

            string onclick = _td.OuterHtml;
            int index1 = onclick.IndexOf("onclick=\"");
            if (index1 < 0)
            {
                return false;
            }
            // 9 is the length of onclick=" so the substring starts at the attribute's value.
            onclick = onclick.Substring(index1 + 9);

            int index2 = onclick.IndexOf("\"");
            if (index2 > 0)
            {
                onclick = onclick.Substring(0, index2);
            }

            string value = string.Empty;
            if (onclick.IndexOf(ON_CLICK_NEXT) >= 0)
            {
                value = onclick.Substring(onclick.IndexOf(ON_CLICK_NEXT) + ON_CLICK_NEXT.Length);
                // Drops the final character, the closing parenthesis of the call, leaving the
                // argument list.
                value = value.Substring(0, value.Length - 1);
                _next = true;
            }
            else if (onclick.IndexOf(ON_CLICK_FIXED) >= 0)
            {
                value = onclick.Substring(onclick.IndexOf(ON_CLICK_FIXED) + ON_CLICK_FIXED.Length);
                value = value.Substring(0, value.Length - 1);
            }
            else
            {
                return false;
            }

            // The first comma-separated argument, stripped of single quotes, is the code: for
            // arguments 'A1','x' it is A1.
            string[] arguments = value.Split(ON_CLICK_SEPARATOR);
            this._code = arguments[0].Replace("'", "");

            this._tJSCharStringValue = ConvertTJSCharString(this);
            return true;
        }
        /// <summary>
        /// style属性の文字コード(UDC)から所在コードを作成します。
        /// </summary>
        /// code=E4F9&amp;ext=gif
        private static string ExtractUdcCodeFroStyle(string style, SyozaiItem item)
        {
            // Pulls the hex digits between code= and the next & out of the style and turns them
            // into the code used by GetNormalCharactor and AppendBmpChar; a style without that
            // pattern yields 00000000.
            string str = @"code=(?<udc>[0-9a-fA-F]*)&";
            Match match = Regex.Match(style, str, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                //URLのUDC->整数->実際の文字に変換
                string value = match.Groups["udc"].Value.ToUpper();
                int udcCode = Int32.Parse(value, NumberStyles.AllowHexSpecifier);
                // The code is "1", then the gaiji flag from PDFTextCreator, then "00", then the
                // upper-cased hex, so hex e4f9 with flag 1 gives 1100E4F9.
                char actualCode = Char.ConvertFromUtf32(udcCode)[0];

                //外字かどうか
                int isgaiji = PDFTextCreator.IsGaijiCode(actualCode);

                //文字コードは、"1" + isgaiji + "00" + udcCode(URLのUDC)
    string syozaicode = "1" + isgaiji.ToString() + "00" + value;
    // In test mode, each code is appended to a check file with the entry's owner code, code and
    // text, and the glyph image is copied from the browser cache; failures while saving the image
    // are ignored.
    if (Testing) {
      string outputfoldaer = @"c:\legal\SyozaiCheck";
      Directory.CreateDirectory(outputfoldaer);

      string codechexfile = Path.Combine(outputfoldaer, "CodeCheck.txt");

      File.AppendAllText(codechexfile, syozaicode + "=" + actualCode + "|(" + GetOwnerCode(item.Element) + item.Code + ")" + GetOwnerKanji(item.Element) + item.Element.InnerText + "\r\n");

      //画像の保存
      try {
        string src = style.Substring(style.IndexOf("url(") + 4);
        src = "https://www.touki.or.jp" + src.Substring(0, src.IndexOf(")"));
        string savedfile = Path.Combine(outputfoldaer, syozaicode + ".png");
        using (var stream = IECache.GetCacheStream(src)) {
          if (stream != null) {
            using (var output = IOUtils.GetOutputStream(savedfile)) {
              IOUtils.CopyStream(stream, output);
                            }
                        }
                    }
                }
        catch {
                }
            }
                return syozaicode;
            }
            return "00000000";
        }

        /// <summary>
        /// Reads the value of the input named ownerCode from the cell's page; GetOwnerKanji does
        /// the same for findKanji, and both feed only the test-mode log.
        /// </summary>
        private static string GetOwnerCode(HtmlElement td) {
            var element = HtUtil.GetInputElements(td.Document)["ownerCode"];
            return HtUtil.GetAttrValue(element);
        }
        private static string GetOwnerKanji(HtmlElement td) {
            var element = HtUtil.GetInputElements(td.Document)["findKanji"];
            return HtUtil.GetAttrValue(element);
        }
        private static bool? _testing = null;
        /// <summary>
        /// Test mode is on when a marker file exists under the root of the system drive; the check
        /// runs once and its result is cached.
        /// </summary>
        private static bool Testing {
            get {
                if (_testing == null) {
                    // Substring(0, 2) keeps the drive letter and colon of the system directory.
                    string checkFilePath = Environment.SystemDirectory.Substring(0, 2) + @"\Legal\LTAppTestMode";
                    if (File.Exists(checkFilePath)) {
                        _testing = true;
                    } else {
                        _testing = false;
                    }
                }
                return _testing.Value;
            }
        }
        private static Dictionary<string, char> _mapChar = null;
        /// <summary>
        /// Looks a code up case-insensitively in a table built on first use; an unknown code gives
        /// an empty string, which makes the caller fall back to AppendBmpChar.
        /// </summary>
        private static string GetNormalCharactor(string code) {
            if (_mapChar == null) {
                var map = new Dictionary<string, char>(StringComparer.OrdinalIgnoreCase);
                map["100072BE"] = '犾';
                map["10009AD9"] = '髙';
                map["1000973B"] = '霻';
                map["10009733"] = '霳';
                map["10006AE4"] = '櫤';
                map["1000FA10"] = '塚';
                map["10008362"] = '荢';
                map["100057AC"] = '垬';
                map["10009B72"] = '魲';
                map["10009B75"] = '魵';
                map["1000999E"] = '馞';
                map["10009C00"] = '鰀';
                map["10005D6D"] = '嵭';
                map["10006852"] = '桒';
                map["10006801"] = '栁';
                map["10007028"] = '瀨';
                map["10009D70"] = '鵰';
                map["10006FF5"] = '濵';
                map["10005FB7"] = '德';
                map["1000F9DC"] = '隆';
                map["1000FA11"] = '﨑';
                map["10004F03"] = '伃';
                map["1000519D"] = '冝';
                map["100057C7"] = '埇';
                map["10007B9E"] = '箞';
                map["1000FA16"] = '猪';
                _mapChar = map;
            }
            if (_mapChar.ContainsKey(code)) {
                return _mapChar[code].ToString();

            }
            return string.Empty;
        }
        /// <summary>
        /// 要素の内容からTJSCharStringを作成
        /// </summary>
        private static TJSCharString ConvertTJSCharString(SyozaiItem item)
        {
            // Walks the cell's inner HTML token by token. Each non-whitespace text character is
            // appended as is, and each SPAN tag adds one character from its style code, taken from
            // the table when known and otherwise appended from the code itself. Other tags add
            // nothing.
            TJSCharString txt = new TJSCharString();
            HtmlTokenizer tokenizer = new HtmlTokenizer();
            tokenizer.Source = item.Element.InnerHtml;
            while (!tokenizer.EOF)
            {
                tokenizer.NextToken();
                if (tokenizer.Type == HtmlTokenizer.TokenType.Text)
                {
                    if (!char.IsWhiteSpace(tokenizer.Chr))
                    {
                        txt.Append(tokenizer.Chr);
                    }
                }
                else if (tokenizer.Type == HtmlTokenizer.TokenType.Tag && TAGNAME_SPAN.Equals(tokenizer.TagName, StringComparison.OrdinalIgnoreCase))
                {
                    string style = tokenizer.GetAttribute("style");
                    var udc = ExtractUdcCodeFroStyle(style, item);
                    //選択辞書準拠
                    var result = GetNormalCharactor(udc);

                    //文字を追加
                    if (string.IsNullOrEmpty(result))
                        txt.AppendBmpChar(udc);
                    else
                        txt.Append(result);
                }
            }
            return txt;
        }

        public HtmlElement Element
        {
            get
            {
                return _td;
            }
        }

        public bool Next
        {
            get
            {
                return _next;
            }
        }

        public string Code
        {
            get
            {
                return _code;
            }
        }

        public TJSCharString TJSCharStringValue
        {
            get
            {
                return this._tJSCharStringValue;
            }
        }

        private const string ON_CLICK_NEXT = "GKuikiDialogNext(";
        private const string ON_CLICK_FIXED = "GKuikiDialogFixed(";
        private const char ON_CLICK_SEPARATOR = ',';
        private const string TAGNAME_SPAN = "SPAN";

        /// <summary>
        /// _next is reset at the start of each Init; _code and _tJSCharStringValue are only set
        /// when Init succeeds.
        /// </summary>
        private bool _next;
        private HtmlElement _td;
        private string _code;
        private TJSCharString _tJSCharStringValue;

    }
}
