/*
 * Parses land-register text into a TkbTochiToukibo that the analyzer creates at construction and
 * fills as its parsers run. GetParser offers the heading-section parser the first time the reader
 * sits on that section's header line and otherwise defers to FudousanAnalyzer. Inside the section,
 * Parse hands each line to the first of four record parsers that accepts it: header line, second
 * header line, location lines or the table of lot rows, and it stops after the section's closing
 * rule line. Each record parser chooses between an old-layout and a new-layout pattern pair by
 * format and copies the named regex groups into the result object.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    internal class TochiAnalyzer : FudousanAnalyzer
    {
        /// <summary>
        /// TkbAnalyzer.GetFormat also uses these two patterns to detect land text. The old header
        /// has 調製 followed by its value and then 地図番号; the new one puts 調製 in its own cell and ends
        /// with 不動産番号.
        /// </summary>
        public const string TOCHI_F1_MPTN = "┃(?<title>.*表.*題.*部.*土.*地.*)│調製(?<chousei>.*)│地図番号│(?<chizu>.*)┃";

        public const string TOCHI_F2_MPTN = "┃(?<title>.*表.*題.*部.*土.*地.*)│調製│(?<chousei>.*)│不動産番号│(?<fbangou>.*)┃";

        private TkbTochiToukibo _toukibo;
        private TochiHyoudaibuParser _psrHyoudai;

        public TochiAnalyzer(TkbFormat fmt)
            : base(fmt)
        {
            _toukibo = new TkbTochiToukibo(fmt);
        }

        public override TkbFudousanToukibo FudousanToukibo {
            get {
                return _toukibo;
            }
        }

        public override TkbToukibo  GetToukibo()
        {
            return _toukibo;
        }

        protected override TkbRegionParser  GetParser()
        {
 	        // The null check lets the heading section be parsed at most once per analyzer; a later
 	        // matching line falls through to the base parser.
 	        if(_psrHyoudai == null && TochiHyoudaibuParser.IsMatchLine(this)) {
                _psrHyoudai = new TochiHyoudaibuParser (this, _toukibo.TochiHyoudaibu);
                return _psrHyoudai;
	        }
 	
 	        return base.GetParser();
        }

        private class TochiHyoudaibuParser : TkbRegionParser
        {
            public static bool IsMatchLine(AnalyzerBase analyzer)
            {
                // The record pattern is chosen by the analyzer's format, so only the header of the
                // detected layout starts this section.
                string ptn = TochiL1Parser.AltPattern.GetRecordPattern(analyzer.Format).MatchTestPattern;
                return analyzer.Reader.IsRegexMatch(ptn);
            }

            private TkbTochiHyoudaibu Hyoudaibu { get; set; }

            public TochiHyoudaibuParser(AnalyzerBase analyzer, TkbTochiHyoudaibu hyoudaibu)
                : base(analyzer)
            {
                this.Hyoudaibu = hyoudaibu;
            }

            public override void Parse()
            {
                TochiL1Parser psrL1 = new TochiL1Parser(this.Format, this.Hyoudaibu);
                TochiL2Parser psrL2 = new TochiL2Parser(Format, Hyoudaibu);
                TkbSyozaiParser psrSyozai = new TkbSyozaiParser (Hyoudaibu.SyozaiLines);
                TochiToukiLineParser psrTL = new TochiToukiLineParser(this.Format, this.Hyoudaibu.TochiToukiLines);

                while (this.Reader.HasMoreLines()) {
                    // Remembering the position lets the loop see whether any parser consumed a
                    // line.
                    int idxBak = Reader.CurrentIdx;

                    // The rule line is consumed before returning, so the caller resumes on the
                    // line after the section.
                    if (Reader.CurrentLine.IsRegionEndKeisenLine()) {
                        Reader.MoveNextLine();
                        return;
                    }
                    else if (psrL1.IsMatch(Reader)) {
                        psrL1.Parse(Reader);
                    }
                    else if (psrL2.IsMatch(Reader)) {
                        psrL2.Parse(Reader);
                    }
                    else if (psrSyozai.IsMatch(Reader)) {
                        psrSyozai.Parse(Reader);
                    }
                    else if (psrTL.IsMatch(Reader)) {
                        psrTL.Parse(Reader);
                    }

                    // If no parser matched, or one matched without advancing, the reader steps one
                    // line forward; without this the loop would keep testing the same line
                    // forever.
                    if(idxBak == Reader.CurrentIdx) {
                        Reader.MoveNextLine();
                    }
                }
            }
        }

        private class TochiL1Parser : TkbFudousanAltRecordParserBase
        {
            private TkbTochiHyoudaibu _hyoudaibu;

            /// <summary>
            /// Lists the new-layout pair first and the old-layout pair second. In each pair a
            /// header pattern recognises the line and a positional pattern captures the same named
            /// groups by cell position.
            /// </summary>
            public static readonly TkbFudousanRecordAltPattern AltPattern
                = new TkbFudousanRecordAltPattern(
                    new TkbFudousanRecordPattern(TOCHI_F2_MPTN,
                        "┃(?<title>.*)│.*│(?<chousei>.*)│.*│(?<fbangou>.*)┃"),
                    new TkbFudousanRecordPattern(TOCHI_F1_MPTN,
                        "┃(?<title>.*)│(?<chousei>.*)│.*│(?<chizu>.*)┃"));

            public TochiL1Parser(TkbFormat fmt, TkbTochiHyoudaibu hyoudaibu)
                : base(fmt, AltPattern)
            {
                _hyoudaibu = hyoudaibu;
            }

            protected override void OnMatch(TkbTextReader reader, System.Text.RegularExpressions.Match mc)
            {
                // 調製 text goes into Chousei in both layouts; the remaining cell holds the
                // real-estate number in the new layout and the map number in the old, matching the
                // groups each pattern defines.
                reader.AddCurrentLineMatchGroupValue(mc.Groups["chousei"], _hyoudaibu.Chousei.RawText);

                if (Format.IsNewFormat) {
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["fbangou"], _hyoudaibu.FudousanBangou.RawText);
                }
                else {
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["chizu"], _hyoudaibu.ZuBangou.RawText);
                }
            }
        }

        private class TochiL2Parser : TkbFudousanAltRecordParserBase
        {
            private TkbTochiHyoudaibu _hyoudaibu;
            private static readonly TkbFudousanRecordAltPattern AltPattern
                = new TkbFudousanRecordAltPattern(
                    new TkbFudousanRecordPattern(
                        "┃.*地.*図.*番.*号.*│(?<chizu>.*)│.*筆.*界.*特.*定.*│(?<hitukai>.*)┃",
                        "┃.*│(?<chizu>.*)│.*│(?<hitukai>.*)┃"),
                    new TkbFudousanRecordPattern(
                        "┃.*不.*動.*産.*番.*号.*│(?<fbangou>.*)┃",
                        "┃.*│(?<fbangou>.*)┃"));

            public TochiL2Parser(TkbFormat fmt, TkbTochiHyoudaibu hyoudaibu)
                : base(fmt, AltPattern)
            {
                _hyoudaibu = hyoudaibu;
            }

            protected override void OnMatch(TkbTextReader reader, System.Text.RegularExpressions.Match mc)
            {
                // The second header line carries the opposite field from the first: the map number
                // and 筆界特定 in the new layout, the real-estate number in the old.
                if(Format.IsNewFormat) {
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["chizu"], _hyoudaibu.ZuBangou.RawText);
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["hitukai"], _hyoudaibu.HitsukaiTokutei.RawText);
                }
                else {
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["fbangou"], _hyoudaibu.FudousanBangou.RawText);
                }
            }
        }

        private class TochiToukiLineParser : TkbFudousanAltRecordParserBase
        {
            private TkbTochiToukiLineCollection _toukiLines;
            private TkbTochiToukiLine _curLine;

            /// <summary>
            /// Each pair adds a third pattern, the rule line between rows. The new layout has four
            /// columns with cause-and-date and registration date in one cell; the old has five,
            /// with a separate registration-date cell, which is why only the old layout fills
            /// tkhizuke below.
            /// </summary>
            public static readonly TkbFudousanRecordAltPattern AltPattern
                = new TkbFudousanRecordAltPattern(
                    new TkbFudousanRecordPattern(
                        "┃.*地.*番.*│.*地.*目.*│.*地.*積.*│.*原因及びその日付.*登記の日付.*┃",

                        "┃(?<chiban>.*)│(?<chimoku>.*)│(?<chiseki>.*)│(?<gennin>.*)┃",

                        "┠.*┼.*┼.*┼.*┨"),

                    new TkbFudousanRecordPattern(
                        "┃.*地.*番.*│.*地.*目.*│.*地.*積.*│.*原.*因.*及.*び.*そ.*の.*日.*付.*│.*登.*記.*の.*日.*付.*┃",

                        "┃(?<chiban>.*)│(?<chimoku>.*)│(?<chiseki>.*)│(?<gennin>.*)│(?<tkhizuke>.*)┃",

                        "┠.*┼.*┼.*┼.*┼.*┨"));

            public TochiToukiLineParser(TkbFormat fmt, TkbTochiToukiLineCollection toukiLines)
                : base(fmt, AltPattern)
            {
                _toukiLines = toukiLines;
            }

            /// <summary>
            /// Skips the column header line if the reader is on it, then one following rule line,
            /// so row parsing begins on the first data row.
            /// </summary>
            protected override void OnBeforeParse(TkbTextReader reader)
            {
                if (this.IsMatch(reader)) {
                    reader.MoveNextLine();
                }

                if (reader.CurrentLine.IsKeisenLine()) {
                    reader.MoveNextLine();
                }
            }

            protected override void OnNewRecord()
            {
                // A fresh line object is added to the collection at once, and OnMatch writes into
                // _curLine, so rows of one record depend on this having run first for that record.
                _curLine = new TkbTochiToukiLine();
                _toukiLines.Add(_curLine);
            }

            protected override void OnMatch(TkbTextReader reader, System.Text.RegularExpressions.Match mc)
            {
                reader.AddCurrentLineMatchGroupValue(mc.Groups["chiban"], _curLine.Chiban.RawText);
                reader.AddCurrentLineMatchGroupValue(mc.Groups["chimoku"], _curLine.Chimoku.RawText);
                reader.AddCurrentLineMatchGroupValue(mc.Groups["chiseki"], _curLine.Chiseki.RawText);
                // The cause-and-date text goes into GenninHizuke itself rather than into a RawText
                // member.
                reader.AddCurrentLineMatchGroupValue(mc.Groups["gennin"], _curLine.GenninHizuke);

                if (!Format.IsNewFormat) {
                    // ToukiHizuke is created here only when it is still null, and only for the old
                    // layout, so new-layout rows never assign it.
                    if (_curLine.ToukiHizuke == null) {
                        _curLine.ToukiHizuke = new TJSCharText();
                    }

                    reader.AddCurrentLineMatchGroupValue(mc.Groups["tkhizuke"], _curLine.ToukiHizuke);
                }
            }
        }
    }
}
