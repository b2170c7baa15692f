/*
 * Holds the in-memory model of parsed register data: commercial-register items made of lines and
 * sub-items, land and building records with their 表題部 line collections, a forward line cursor for
 * parsing text, and value objects that pull date, cause and officer entries out of those lines. A
 * commercial-register line counts as valid only when its content is non-empty and has no underline
 * character. Where several lines qualify, the last one wins. The land and building collections
 * merge their lines column by column into one current line, and the land record reads that merged
 * line in OnSetKyeInfo to fill ChibanOrKaoku. TkbYakuinValueCollection builds one officer value
 * from each sub-item's last valid line and attaches the latest cause line that contains 就任 or 重任.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Legal.ToukiJouhouService.DataModel;
using System.Collections;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    #region TkbSyougyouToukiboItemBase

    /// <summary>
    /// Base for commercial-register items; the item name is fixed at construction and has no
    /// setter.
    /// </summary>
    public abstract class TkbSyougyouToukiboItemBase : ITkbSyougyouToukiboItem
    {
        private string _itemName;

        protected TkbSyougyouToukiboItemBase(string itemName)
        {
            _itemName = itemName;
        }

        public string ItemName
        {
            get { return _itemName; }
        }
    }

    /// <summary>
    /// One line of a commercial-register item: the content text plus Gennin and ToukiHizuke text.
    /// Content starts as an empty text, while Gennin and ToukiHizuke stay null unless assigned.
    /// </summary>
    internal class TkbSyougyouToukiLine
    {
        public TkbSyougyouToukiLine()
        {
            Content = new TJSCharText();
        }

        public TJSCharText Content { get; set; }

        public TJSCharText Gennin { get; set; }

        public TJSCharText ToukiHizuke { get; set; }

        /// <summary>
        /// Underlined content disqualifies a line even when it has text, and a null or empty
        /// Content does as well.
        /// </summary>
        public bool IsYuukou()
        {
            if (Content != null && !Content.IsEmptyContent() && !Content.HasUnderlineChar())
                return true;
            return false;
        }

        /// <summary>
        /// Joins the non-empty lines of GetMultiLineValue with no separator, trimming the end of
        /// each; e.g. lines " abc " and "de" become "abc" and "de" there and join to "abcde". The
        /// result is an empty string, never null, when nothing qualifies.
        /// </summary>
        public TJSCharString GetSingleLineContentValue()
        {
            TJSCharString singleLineVal = new TJSCharString();

            TJSCharText multiLineVal = GetMultiLineValue();
            if (multiLineVal != null && !multiLineVal.IsEmptyContent())
            {
                foreach (TJSCharString line in multiLineVal.Lines)
                {
                    if (!line.IsEmptyContent())
                    {
                        TJSCharString str = line.TrimEnd();
                        singleLineVal.Append(str);
                    }
                }
            }
            return singleLineVal;
        }

        /// <summary>
        /// Emits exactly one output line per Content line, so line counts match. Only lines that
        /// start with whitespace are altered: one leading character and, if present, one trailing
        /// whitespace character are dropped. A null Content gives an empty text.
        /// </summary>
        public TJSCharText GetMultiLineValue()
        {
            TJSCharText value = new TJSCharText();

            if (Content != null)
            {
                foreach (TJSCharString line in Content.Lines)
                {
                    if (line.Length < 1)
                        value.Lines.Add(new TJSCharString());
                    else if (line[0].IsWhiteSpace)
                    {
                        // Example: " ab " has length 4, so len starts at 3 and drops to 2 for the
                        // trailing space, giving "ab"; a lone " " gives len -1 and an empty line.
                        int len = line.Length - 1;
                        if (line[line.Length - 1].IsWhiteSpace)
                            len--;
                        if (len > 0)
                            value.Lines.Add(line.Substring(1, len));
                        else
                            value.Lines.Add(new TJSCharString());
                    }
                    else
                        value.Lines.Add(new TJSCharString(line));
                }
            }
            return value;
        }
    }

    internal class TkbSyougyouToukiLineCollection : List<TkbSyougyouToukiLine>
    {

        /// <summary>
        /// Later valid lines overwrite item, so this returns the last valid line, not the first;
        /// null when the collection is empty or none is valid.
        /// </summary>
        public TkbSyougyouToukiLine GetYuukouToukiLinie()
        {
            TkbSyougyouToukiLine item = null;
            foreach (TkbSyougyouToukiLine line in this)
            {
                if (line.IsYuukou())
                    item = line;
            }
            return item;
        }

    }

    internal class TkbSyougyouBasicToukiboItem : TkbSyougyouToukiboItemBase
    {
        private TkbSyougyouToukiLineCollection _lines = new TkbSyougyouToukiLineCollection();

        public TkbSyougyouBasicToukiboItem(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The collection is created with the item and exposed without a setter, so callers add
        /// lines to it in place.
        /// </summary>
        public TkbSyougyouToukiLineCollection ToukiLines
        {
            get { return _lines; }
        }
    }

    internal class TkbSyougyouToukiboSubItem
    {
        private TkbSyougyouToukiLineCollection _lines = new TkbSyougyouToukiLineCollection();

        public TkbSyougyouToukiLineCollection ToukiLines
        {
            get { return _lines; }
        }
    }

    internal class TkbSyougyouToukiboSubItemCollection : List<TkbSyougyouToukiboSubItem>
    {
    }

    /// <summary>
    /// Item whose value is split into sub-items, each with its own line list;
    /// TkbYakuinValueCollection reads this shape.
    /// </summary>
    internal class TkbSyougyouCollectionToukiboItem : TkbSyougyouToukiboItemBase
    {
        private TkbSyougyouToukiboSubItemCollection _subItems = new TkbSyougyouToukiboSubItemCollection();

        public TkbSyougyouCollectionToukiboItem(string itemName)
            : base(itemName)
        {
        }

        public TkbSyougyouToukiboSubItemCollection SubItems
        {
            get { return _subItems; }
        }
    }

    #endregion TkbSyougyouToukiboItemBase

    #region TkbTatemonoToukibo

    /// <summary>
    /// The same TkbTatemonoHyoudaibu instance is returned by both TatemonoHyoudaibu and the
    /// Hyoudaibu override, so the base class and callers share one object.
    /// </summary>
    public class TkbTatemonoToukibo : TkbFudousanToukibo
    {
        private TkbTatemonoHyoudaibu _hyoudaibu;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmt">列情報付き帳簿行情報</param>
        public TkbTatemonoToukibo(TkbFormat fmt)
            : base(fmt)
        {
            _hyoudaibu = new TkbTatemonoHyoudaibu();
        }

        /// <summary>
        /// 表題部
        /// </summary>
        public TkbTatemonoHyoudaibu TatemonoHyoudaibu
        {
            get { return _hyoudaibu; }
        }

        public override TkbHyoudaibu Hyoudaibu
        {
            get { return _hyoudaibu; }
        }

        protected override void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
        {
            // Base values are filled first, then ChibanOrKaoku is overwritten from the building's
            // number string.
            base.OnSetKyeInfo(keyInfo);
            keyInfo.ChibanOrKaoku = TatemonoHyoudaibu.GetKaokuBangouPlainString();
        }
    }

    #endregion TkbTatemonoToukibo

    public class TkbTatemonoToukiLine : TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// Syurui, Kouzou and Yukamenseki are created empty here, so GetCurrentToukiLine can call
        /// IsYuukouCell on every line without null checks.
        /// </summary>
        public TkbTatemonoToukiLine()
        {
            Syurui = new TkbSingleLineToukiItemCell();
            Kouzou = new TkbSingleLineToukiItemCell();
            Yukamenseki = new TkbMensekiItemCell();
        }

        public TkbSingleLineToukiItemCell Syurui { get; set; }

        public TkbSingleLineToukiItemCell Kouzou { get; set; }

        public TkbMensekiItemCell Yukamenseki { get; set; }
    }

    public class TkbTatemonoToukiLineCollection : List<TkbTatemonoToukiLine>
    {
        /// <summary>
        /// 現在持分を項目ごとに集約し一つの行オブジェクトにして返却する
        /// </summary>
        public TkbTatemonoToukiLine GetCurrentToukiLine()
        {
            TkbTatemonoToukiLine returnLine = new TkbTatemonoToukiLine();
            foreach (TkbTatemonoToukiLine line in this)
            {
                if (line.Syurui.IsYuukouCell())
                    returnLine.Syurui = line.Syurui;
                if (line.Kouzou.IsYuukouCell())
                    returnLine.Kouzou = line.Kouzou;
                if (line.Yukamenseki.IsYuukouCell())
                    returnLine.Yukamenseki = line.Yukamenseki;
            }
            return returnLine;
        }
    }

    public class TkbFuzokuTatemonoToukiLine : TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// Same pattern as the building line, with Fugou as a fourth cell; all four cells are
        /// created in the constructor.
        /// </summary>
        public TkbFuzokuTatemonoToukiLine()
        {
            Fugou = new TkbSingleLineToukiItemCell();
            Syurui = new TkbSingleLineToukiItemCell();
            Kouzou = new TkbSingleLineToukiItemCell();
            Yukamenseki = new TkbMensekiItemCell();
        }

        public TkbSingleLineToukiItemCell Fugou { get; set; }

        public TkbSingleLineToukiItemCell Syurui { get; set; }

        public TkbSingleLineToukiItemCell Kouzou { get; set; }

        public TkbMensekiItemCell Yukamenseki { get; set; }
    }

    public class TkbFuzokuTatemonoToukiLineCollection : List<TkbFuzokuTatemonoToukiLine>
    {
    }

    /// <summary>
    /// Forward-only cursor over a TJSCharText's lines. MoveNextLine stops at LineCount, so the
    /// cursor can rest one past the last line, where HasMoreLines is false and CurrentLine is null.
    /// </summary>
    internal class TkbTextReader
    {
        private TJSCharText _tjText;
        private int _curIdx;

        public TkbTextReader(TJSCharText tjData)
        {
            // Rejecting null here lets every other member use _tjText without checks.
            if (tjData == null)
                throw new ArgumentNullException("tjData");

            _tjText = tjData;
            _curIdx = 0;
        }

        public bool HasMoreLines()
        {
            if (_curIdx < _tjText.Lines.Count)
                return true;
            return false;
        }

        public void MoveNextLine()
        {
            if (_curIdx < _tjText.Lines.Count)
                _curIdx++;
        }

        public int CurrentIdx
        {
            get { return _curIdx; }
        }

        public int LineCount
        {
            get { return _tjText.Lines.Count; }
        }

        public TJSCharString CurrentLine
        {
            get { return GetLineAt(_curIdx); }
        }

        /// <summary>
        /// Negative or past-the-end indexes return null instead of throwing, for both CurrentLine
        /// and the indexer.
        /// </summary>
        private TJSCharString GetLineAt(int index)
        {
            if (0 <= index && index < _tjText.Lines.Count)
                return _tjText.Lines[index];
            return null;
        }

        /// <summary>
        /// Works on CurrentLine, so call it only while HasMoreLines is true.
        /// </summary>
        public Match RegexMatch(string pattern)
        {
            return CurrentLine.RegexMatch(pattern);
        }

        public bool IsRegexMatch(string pattern)
        {
            return RegexMatch(pattern).Success;
        }

        public TJSCharString this[int index]
        {
            get { return GetLineAt(index); }
        }

        /// <summary>
        /// Appends the group's text from the current line to txData. Nothing is added when the
        /// group value or txData is null.
        /// </summary>
        public void AddCurrentLineMatchGroupValue(Group grp, TJSCharText txData)
        {
            TJSCharString txCharStr = CurrentLine.GetMatchGroupValue(grp);
            if (txCharStr != null && txData != null)
                txData.Lines.Add(txCharStr);
        }
    }

    #region TkbTochiToukibo

    /// <summary>
    /// Land record; like the building record, it exposes one TkbTochiHyoudaibu both through the
    /// typed property and through the Hyoudaibu override.
    /// </summary>
    public class TkbTochiToukibo : TkbFudousanToukibo
    {
        private TkbTochiHyoudaibu _hyoudaibu;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmt">列情報付き帳簿行情報</param>
        public TkbTochiToukibo(TkbFormat fmt)
            : base(fmt)
        {
            _hyoudaibu = new TkbTochiHyoudaibu();
        }

        /// <summary>
        /// 表題部
        /// </summary>
        public TkbTochiHyoudaibu TochiHyoudaibu
        {
            get { return _hyoudaibu; }
        }

        public override TkbHyoudaibu Hyoudaibu
        {
            get { return _hyoudaibu; }
        }

        protected override void OnSetKyeInfo(TJSKeyInfoBag keyInfo)
        {
            base.OnSetKyeInfo(keyInfo);
            // Uses the merged current line, so ChibanOrKaoku gets the last valid Chiban across all
            // TochiToukiLines, or the string of an empty cell when none is valid.
            TkbTochiToukiLine line = TochiHyoudaibu.TochiToukiLines.GetCurrentToukiLine();
            keyInfo.ChibanOrKaoku = line.Chiban.GetPlainVarString();
        }
    }

    #endregion TkbTochiToukibo

    #region TkbTochiHyoudaibu

    public class TkbTochiHyoudaibu : TkbHyoudaibu
    {
        /// <summary>
        /// Both members are created here so a new record never has null parts, though the setters
        /// allow replacing them.
        /// </summary>
        public TkbTochiHyoudaibu()
        {
            HitsukaiTokutei = new TkbSingleLineToukiItemCell();
            TochiToukiLines = new TkbTochiToukiLineCollection();
        }

        public TkbSingleLineToukiItemCell HitsukaiTokutei { get; set; }

        public TkbTochiToukiLineCollection TochiToukiLines { get; set; }
    }

    #endregion TkbTochiHyoudaibu

    #region TkbTochiToukiLine

    public class TkbTochiToukiLine : TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// Chiban, Chimoku and Chiseki are created empty so the merge in
        /// TkbTochiToukiLineCollection can test every line.
        /// </summary>
        public TkbTochiToukiLine()
        {
            Chiban = new TkbSingleLineToukiItemCell();
            Chimoku = new TkbSingleLineToukiItemCell();
            Chiseki = new TkbMensekiItemCell();
        }

        public TkbSingleLineToukiItemCell Chiban { get; set; }

        public TkbSingleLineToukiItemCell Chimoku { get; set; }

        public TkbMensekiItemCell Chiseki { get; set; }
    }

    #endregion TkbTochiToukiLine

    #region TkbTochiToukiLineCollection

    public class TkbTochiToukiLineCollection : List<TkbTochiToukiLine>
    {
        /// <summary>
        /// 現在持分を項目ごとに集約し一つの行オブジェクトにして返却する
        /// </summary>
        public TkbTochiToukiLine GetCurrentToukiLine()
        {
            // Same column-by-column merge as the building collection: for each of Chiban, Chimoku
            // and Chiseki, the last valid cell wins, and an unmatched column stays an empty cell.
            TkbTochiToukiLine returnLine = new TkbTochiToukiLine();
            foreach (TkbTochiToukiLine line in this)
            {
                if (line.Chiban.IsYuukouCell())
                    returnLine.Chiban = line.Chiban;
                if (line.Chimoku.IsYuukouCell())
                    returnLine.Chimoku = line.Chimoku;
                if (line.Chiseki.IsYuukouCell())
                    returnLine.Chiseki = line.Chiseki;
            }
            return returnLine;
        }
    }

    #endregion TkbTochiToukiLineCollection

    /// <summary>
    /// Maps enum values to fixed display strings; any value without a case gives an empty string
    /// instead of throwing.
    /// </summary>
    internal static class TkbUtil
    {
        public static string ToBukkenTypeString(TkbBukkenType btyp)
        {
            switch (btyp)
            {
                case TkbBukkenType.Tochi:
                    return "土地";

                case TkbBukkenType.Tatemono:
                    return "建物";

                case TkbBukkenType.Kubun:
                    return "区分";

                default:
                    return "";
            }
        }

        public static string ToSyougyouTypeString(TkbSyougyouType styp)
        {
            switch (styp)
            {
                case TkbSyougyouType.Kaisya:
                    return "会社";

                case TkbSyougyouType.Houjin:
                    return "法人";

                default:
                    return "";
            }
        }
    }

    // 日付＋原因
    public class TkbSyougyouGenninHizukeValue
    {
        // 日付
        public string Hizuke { get { return _hizuke; } }

        // 原因
        public string Gennin { get { return _gennin; } }

        /// <summary>
        /// Both start empty, so Hizuke and Gennin are never null, even for null input or when no
        /// line matches.
        /// </summary>
        private string _hizuke = string.Empty;
        private string _gennin = string.Empty;

        internal TkbSyougyouGenninHizukeValue(TJSCharText txt)
        {
            if (txt == null)
                return;

            // Underlined lines are skipped, and every later matching line overwrites the earlier
            // result, so the last matching line wins.
            foreach (TJSCharString line in txt.Lines)
            {
                if (line.HasUnderlinChar())
                    continue;

                string plainStr = line.ToPlainFixLenString();

                // The date is everything before the gennin group and the cause is everything after
                // it; e.g. "X年Y月Z日就任" gives Hizuke "X年Y月Z日" and Gennin "就任". Because ".*日" is
                // greedy, a 日 inside the cause text moves the split to that later 日.
                Match match = System.Text.RegularExpressions.Regex.Match(plainStr, @"年.*月.*日(?<gennin>.*)");
                if (match.Success)
                {
                    Group gennin = match.Groups["gennin"];
                    _hizuke = plainStr.Substring(0, gennin.Index).Trim();
                    _gennin = gennin.Value.Trim();
                }
            }
        }
    }

    public class TkbYakuinValue : TkbSyougyouPersonValue
    {
        /// <summary>
        /// Stays null unless TkbYakuinValueCollection finds a cause line containing 就任 or 重任.
        /// </summary>
        public TkbSyougyouGenninHizukeValue GenninValue { get; set; }

        internal TkbYakuinValue(TkbSyougyouToukiLine tkItem)
            : base(tkItem)
        {
        }

    }

    /// <summary>
    /// Read-only sequence of officer values, filled once by the constructor and exposing only Count
    /// and enumeration.
    /// </summary>
    public class TkbYakuinValueCollection : IEnumerable<TkbYakuinValue>
    {
        private List<TkbYakuinValue> _items = new List<TkbYakuinValue>();

        public int Count { get { return _items.Count; } }

        // 情報に制限があるとき（監査等設置会社の監査役の場合）はtrueが設定される
        public bool IsKaikeiGenteiKansayaku { get; private set; }

        internal TkbYakuinValueCollection(TkbSyougyouCollectionToukiboItem tkItem)
        {
            Parse(tkItem);
        }

        /// <summary>
        /// Null input leaves an empty collection. Sub-items without a valid line are skipped. An
        /// officer flagged IsKaikeiGenteiKansayaku is not added; it only sets the collection flag,
        /// which stays true once set.
        /// </summary>
        private void Parse(TkbSyougyouCollectionToukiboItem tkItem)
        {
            if (tkItem == null)
                return;
            
            foreach (TkbSyougyouToukiboSubItem subItem in tkItem.SubItems)
            {
                TkbSyougyouToukiLine tkLine = subItem.ToukiLines.GetYuukouToukiLinie();
                if (tkLine != null)
                {
                    TkbYakuinValue item = new TkbYakuinValue(tkLine);
                    if (item.IsKaikeiGenteiKansayaku)
                        IsKaikeiGenteiKansayaku = true;
                    else
                    {
                        _items.Add(item);

                        // 参照元で解析している登記原因、登記日付情報
                        // subItem内の現事項欄のうち「就任」「重任」を含むもの その現事項欄のなかで複数あれば後者を採用
                        TkbSyougyouGenninHizukeValue genninValue = null;
                        foreach (TkbSyougyouToukiLine stousk in subItem.ToukiLines)
                        {
                            // Every line of the sub-item is scanned, not only the valid one. A
                            // null Gennin yields empty strings here, so Contains simply finds no
                            // match.
                            TkbSyougyouGenninHizukeValue curVal = new TkbSyougyouGenninHizukeValue(stousk.Gennin);
                            if (curVal.Gennin.Contains("就任") || curVal.Gennin.Contains("重任"))
                                genninValue = curVal;
                        }
                        if (genninValue != null)
                            item.GenninValue = genninValue;
                    }
                }
            }
        }

        public IEnumerator<TkbYakuinValue> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
