/*
 * Reads a title-section field laid out as a key cell, a value cell and a remarks cell into a
 * TkbValueRemarksLineCollection, one TkbValueRemarksLine per record. The key regex given to the
 * constructor goes into the test pattern, so each subclass differs only in its key: 所在, 家屋番号 or
 * 建物の名称, with .* between the characters. OnNewRecord appends a row, and OnMatch adds the value and
 * remarks captures of each matched line to that row.
 */
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    internal class TkbValueRemarksLineParser : TkbFudousanRecordParser
    {
        TkbValueRemarksLineCollection _lines;
        TkbValueRemarksLine _curLine;
        string _keyPattern;
        private TkbFudousanRecordPattern _pattern;

        public TkbValueRemarksLineParser(string keyPattern, TkbValueRemarksLineCollection lines)
        {
            _keyPattern = keyPattern;
            _lines = lines;
        }

        /// <summary>
        /// Built on first use and cached. The test pattern is the key regex in the first cell
        /// followed by the value and remarks cells; the record pattern captures those two cells
        /// from any row; the delimiter pattern is a ruled row containing ├─ and ┼─.
        /// </summary>
        protected override TkbFudousanRecordPattern OnGetRecordPattern()
        {
            if (_pattern == null)
            {
                _pattern = new TkbFudousanRecordPattern(
                    @"┃" + _keyPattern + @"│(?<value>.*)│(?<bikou>.*)┃",
                    @"┃.*│(?<value>.*)│(?<bikou>.*)┃",
                    @"┃.*├─.*┼─.*┨");
            }

            return _pattern;
        }

        /// <summary>
        /// Each record gets its own row, appended before OnMatch writes into it.
        /// </summary>
        protected override void OnNewRecord()
        {
            _curLine = new TkbValueRemarksLine();
            _lines.Add(_curLine);
        }

        protected override void OnMatch(TkbTextReader reader, System.Text.RegularExpressions.Match mc)
        {
            reader.AddCurrentLineMatchGroupValue(mc.Groups["value"], _curLine.Value.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["bikou"], _curLine.Remarks);
        }
    }

    #region 所在
    /// <summary>
    /// 表題部の所在。
    /// </summary>
    internal class TkbSyozaiParser : TkbValueRemarksLineParser
    {
        /// <summary>
        /// The key allows any text around and between 所 and 在, so it also fits labels such as
        /// 所在図番号.
        /// </summary>
        public TkbSyozaiParser(TkbValueRemarksLineCollection lines)
            : base(@".*所.*在.*", lines)
        {
        }
    }
    #endregion

    #region 家屋番号
    /// <summary>
    /// 家屋番号。
    /// </summary>
    internal class TkbKaokuBangouParser : TkbValueRemarksLineParser
    {
        public TkbKaokuBangouParser(TkbValueRemarksLineCollection lines)
            : base(@".*家.*屋.*番.*号.*", lines)
        {
        }
    }
    #endregion

    #region 建物の名称
    /// <summary>
    /// 建物の名称。
    /// </summary>
    internal class TkbTatemonoMeisyouParser : TkbValueRemarksLineParser
    {
        public TkbTatemonoMeisyouParser(TkbValueRemarksLineCollection lines)
           : base(".*建.*物.*の.*名.*称.*", lines)
        {
        }
    }
    #endregion
}
