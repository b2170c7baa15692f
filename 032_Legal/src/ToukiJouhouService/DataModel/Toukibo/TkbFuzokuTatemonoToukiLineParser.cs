/*
 * Reads the annexed-building rows of a building title section. Each record becomes a
 * TkbFuzokuTatemonoToukiLine that is added at once to the collection given to the constructor.
 * OnMatch writes into _curLine, so it relies on OnNewRecord having run first for that record. Two
 * row layouts are accepted: five columns, or six columns that add a registration-date column.
 */
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    class TkbFuzokuTatemonoToukiLineParser : TkbFudousanAltRecordParserBase
    {
        /// <summary>
        /// Owned by the caller; this parser only appends to it and never replaces it.
        /// </summary>
        private TkbFuzokuTatemonoToukiLineCollection _toukiLines;
        private TkbFuzokuTatemonoToukiLine _curLine;

        public TkbFuzokuTatemonoToukiLineParser(TkbFormat fmt, TkbFuzokuTatemonoToukiLineCollection toukiLines)
            : base(fmt, AltPattern)
        {
            _toukiLines = toukiLines;
        }

        /// <summary>
        /// When the reader is at a match, skips up to four lines. It stops early as soon as
        /// HasMoreLines reports none left, so a short text never moves past its end.
        /// </summary>
        protected override void OnBeforeParse(TkbTextReader reader)
        {
            if (IsMatch(reader))
            {
                reader.MoveNextLine();

                if (reader.HasMoreLines())
                {
                    reader.MoveNextLine();

                    if (reader.HasMoreLines())
                    {
                        reader.MoveNextLine();

                        if (reader.HasMoreLines())
                        {
                            reader.MoveNextLine();
                        }
                    }
                }
            }
        }

        protected override void OnNewRecord()
        {
            // The line is added before any row is matched, so it stays in the collection even if
            // no row later fills it.
            _curLine = new TkbFuzokuTatemonoToukiLine();
            _toukiLines.Add(_curLine);
        }

        protected override void OnMatch(TkbTextReader reader, Match mc)
        {
            reader.AddCurrentLineMatchGroupValue(mc.Groups["fugou"], _curLine.Fugou.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["syurui"], _curLine.Syurui.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["kouzou"], _curLine.Kouzou.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["yukamenseki"], _curLine.Yukamenseki.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["gennin"], _curLine.GenninHizuke);

            // Only the old format fills the date column. ToukiHizuke is created lazily here, so
            // new-format lines leave it untouched.
            if (!Format.IsNewFormat)
            {
                if(_curLine.ToukiHizuke == null)
                {
                    _curLine.ToukiHizuke = new TJSCharText();
                }

                reader.AddCurrentLineMatchGroupValue(mc.Groups["tkhizuke"], _curLine.ToukiHizuke);
            }
        }

        /// <summary>
        /// Each alternative holds a title row, a data row with named column captures and a column
        /// separator row. The second alternative adds the tkhizuke column, and the five-column data
        /// row has no tkhizuke group.
        /// </summary>
        private static readonly TkbFudousanRecordAltPattern AltPattern = new TkbFudousanRecordAltPattern(
            new TkbFudousanRecordPattern(
            @"┃.*表.*題.*部.*附.*属.*建.*物.*表.*示.*┃",
            @"┃(?<fugou>.*)│(?<syurui>.*)│(?<kouzou>.*)│(?<yukamenseki>.*)│(?<gennin>.*)┃",
            @"┠.*┼.*┼.*┼.*┼.*┨"),
            new TkbFudousanRecordPattern(
            @"┃.*表.*題.*部.*附.*属.*建.*物.*表.*示.*┃",
            @"┃(?<fugou>.*)│(?<syurui>.*)│(?<kouzou>.*)│(?<yukamenseki>.*)│(?<gennin>.*)│(?<tkhizuke>.*)┃",
            @"┠.*┼.*┼.*┼.*┼.*┼.*┨")
        );
    }
}
