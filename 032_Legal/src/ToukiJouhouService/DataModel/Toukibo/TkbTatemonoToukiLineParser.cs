/*
 * Reads the building-structure table of a building title section into TkbTatemonoToukiLine
 * entries. The columns are 種類, 構造, 床面積, 原因及びその日付 and, in the old format, a separate 登記の日付. Before
 * reading, it moves past the header row and one ruled line. OnNewRecord creates and appends an
 * entry, and OnMatch copies the captured columns of each matched row into the latest entry, so
 * OnNewRecord must run before the first OnMatch.
 */
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    internal class TkbTatemonoToukiLineParser : TkbFudousanAltRecordParserBase
    {
        TkbTatemonoToukiLineCollection _toukiLines;
        private TkbTatemonoToukiLine _curLine;

        public TkbTatemonoToukiLineParser(TkbFormat fmt, TkbTatemonoToukiLineCollection toukiLines)
            : base(fmt, AltPattern)
        {
            _toukiLines = toukiLines;
        }

        protected override void OnBeforeParse(TkbTextReader reader)
        {
            // Moves past the header row when the reader is on it, then past one ruled line if
            // present, so reading starts at the first data row.
            if (IsMatch(reader))
            {
                reader.MoveNextLine();
            }

            if (reader.CurrentLine.IsKeisenLine())
            {
                reader.MoveNextLine();
            }
        }

        protected override void OnNewRecord()
        {
            _curLine = new TkbTatemonoToukiLine();
            _toukiLines.Add(_curLine);
        }

        /// <summary>
        /// Writes into _curLine, which OnNewRecord must already have set.
        /// </summary>
        protected override void OnMatch(TkbTextReader reader, Match mc)
        {
            reader.AddCurrentLineMatchGroupValue(mc.Groups["syurui"], _curLine.Syurui.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["kouzou"], _curLine.Kouzou.RawText);
            reader.AddCurrentLineMatchGroupValue(mc.Groups["yukamenseki"], _curLine.Yukamenseki.RawText);
            // In the new format this one column holds both the cause and the registration date.
            reader.AddCurrentLineMatchGroupValue(mc.Groups["gennin"], _curLine.GenninHizuke);

            // 情が利登記簿は「原因及びその日付」と「登記の日付」は分かれていない。
            // そのため、ＰＤＦからの解析の場合、
            // 原因及びその日付は「年月日発生」を含む有効値、
            // 登記の日付は「余白」を含まない、「|」、「-」を含まない（登記の日付である）どうかの判定は必要
            // 汚い登記簿「年月日登録」を含む有効値
            if (!Format.IsNewFormat)
            {
                // ToukiHizuke is created only here, for old-format rows; in the new format this
                // parser leaves it as it was.
                if (_curLine.ToukiHizuke == null)
                {
                    _curLine.ToukiHizuke = new TJSCharText();
                }

                reader.AddCurrentLineMatchGroupValue(mc.Groups["tkhizuke"], _curLine.ToukiHizuke);
            }
        }

        /// <summary>
        /// The new set, given first, has four columns with both date headings in one cell; the old
        /// set has five, with a separate 登記の日付 column. Each delimiter pattern has one ┼ fewer than
        /// its row has columns.
        /// </summary>
        static readonly TkbFudousanRecordAltPattern AltPattern = new TkbFudousanRecordAltPattern(
            new TkbFudousanRecordPattern(@"┃.*種.*類.*│.*構.*造.*│.*床.*面.*積.*│.*原因及びその日付.*登記の日付.*┃",
                                         @"┃(?<syurui>.*)│(?<kouzou>.*)│(?<yukamenseki>.*)│(?<gennin>.*)┃",
                                         @"┠.*┼.*┼.*┼.*┨"),
            new TkbFudousanRecordPattern(@"┃.*種.*類.*│.*構.*造.*│.*床.*面.*積.*│.*原.*因.*及.*び.*そ.*の.*日.*付.*│.*登.*記.*の.*日.*付.*┃",
                                         @"┃(?<syurui>.*)│(?<kouzou>.*)│(?<yukamenseki>.*)│(?<gennin>.*)│(?<tkhizuke>.*)┃",
                                         @"┠.*┼.*┼.*┼.*┼.*┨"));
    }
}
