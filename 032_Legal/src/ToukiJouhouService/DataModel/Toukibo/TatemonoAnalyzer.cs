/*
 * Analyzes a building register by filling the TkbTatemonoToukibo it owns. When asked for a parser
 * for the current line, it hands out a title-section (表題部) parser the first time the line matches
 * the format's title header pattern; otherwise it defers to the base analyzer. The nested
 * TatemonoHyoudaibuParser then loops over the lines and offers each one to its sub-parsers in a
 * fixed order: header row, number row, location, house number, building structure rows and annex
 * rows. It stops at a region-end ruled line. All sub-parsers write into one TkbTatemonoHyoudaibu,
 * and Format.IsNewFormat picks which pattern set each of them uses.
 */
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 建物非現行記録解析部クラス。
    /// </summary>
    internal class TatemonoAnalyzer : FudousanAnalyzer
    {
        /// <summary>
        /// Header-row pattern for the old format, where 調製 shares a cell with its value and the
        /// last column is 所在図番号; it is the same text as the old match-test pattern in
        /// TatemonoL1Parser.AltPattern.
        /// </summary>
        public const string TATEMONO_F1_MPTN = @"┃(?<title>.*表.*題.*部.*.*主.*建.*物.*表.*示.*)│調製(?<chousei>.*)│所在図番号│(?<chizu>.*)┃";
        /// <summary>
        /// Header-row pattern for the new format, with 調製 and 不動産番号 in cells of their own; it is
        /// the same text as the new match-test pattern in TatemonoL1Parser.AltPattern.
        /// </summary>
        public const string TATEMONO_F2_MPTN = @"┃(?<title>.*表.*題.*部.*主.*建.*物.*表.*示.*)│調製│(?<chousei>.*)│不動産番号│(?<fbangou>.*)┃";

        /// <summary>
        /// Created in the constructor and returned by both FudousanToukibo and GetToukibo, so both
        /// expose the same register object.
        /// </summary>
        private TkbTatemonoToukibo _toukibo;
        /// <summary>
        /// Stays null until the first title header is seen; once set, GetParser stops testing for
        /// the header, so one analyzer makes at most one title-section parser.
        /// </summary>
        private TatemonoHyoudaibuParser _psrHyoudai;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="fmt">登記簿の書式</param>
        public TatemonoAnalyzer(TkbFormat fmt)
            : base(fmt)
        {
            _toukibo = new TkbTatemonoToukibo(fmt);
        }

        /// <summary>
        /// 不動産登記簿。
        /// </summary>
        public override TkbFudousanToukibo FudousanToukibo
        {
            get
            {
                return _toukibo;
            }
        }

        /// <summary>
        /// 登記簿を取得する。
        /// </summary>
        /// <returns>登記簿</returns>
        public override TkbToukibo GetToukibo()
        {
            return _toukibo;
        }

        /// <summary>
        /// 現在行に対応する解析器を取得する。
        /// </summary>
        /// <returns>解析器</returns>
        protected override TkbRegionParser GetParser()
        {
            // The && short-circuits, so after the title parser exists the header regex is not run
            // again, and later header-like lines fall through to the base analyzer.
            if (_psrHyoudai == null && TatemonoHyoudaibuParser.IsMatchLine(this))
            {
                _psrHyoudai = new TatemonoHyoudaibuParser(this, _toukibo.TatemonoHyoudaibu);
                return _psrHyoudai;
            }

            return base.GetParser();
        }

        /// <summary>
        /// 表題部または甲乙区の解析器。
        /// </summary>
        class TatemonoHyoudaibuParser : TkbRegionParser
        {
            public static bool IsMatchLine(AnalyzerBase analyzer)
            {
                // Uses the strict match-test pattern, which contains the title words, from the
                // format's pattern set rather than the looser record pattern.
                string ptn = TatemonoL1Parser.AltPattern.GetRecordPattern(analyzer.Format).MatchTestPattern;
                return (analyzer.Reader.IsRegexMatch(ptn));
            }

            /// <summary>
            /// The title section that every sub-parser created in Parse writes into.
            /// </summary>
            TkbTatemonoHyoudaibu Hyoudaibu { get; set; }

            /// <summary>
            /// コンストラクター
            /// </summary>
            /// <param name="analyzer">親の解析器</param>
            public TatemonoHyoudaibuParser(AnalyzerBase analyzer, TkbTatemonoHyoudaibu hyoudaibu)
                : base(analyzer)
            {
                Hyoudaibu = hyoudaibu;
            }

            /// <summary>
            /// The sub-parsers are created on each call and share Hyoudaibu as their target.
            /// </summary>
            public override void Parse()
            {
                // 建物の表題部解析器
                TatemonoL1Parser psrTaimon = new TatemonoL1Parser(Format, Hyoudaibu);
                // 所在図番号解析器
                TatemonoL2Parser psrSyozaiNo = new TatemonoL2Parser(Format, Hyoudaibu);
                // 家屋番号解析器
                TkbKaokuBangouParser psrKaoku = new TkbKaokuBangouParser(Hyoudaibu.KaokuBangouLines);
                // 所在解析器
                TkbSyozaiParser psrSyozai = new TkbSyozaiParser(Hyoudaibu.SyozaiLines);
                // 建物の構造等
                TkbTatemonoToukiLineParser psrTatemono = new TkbTatemonoToukiLineParser(Format, Hyoudaibu.TatemonoToukiLines);
                // 附属建物の表示に関する記録
                TkbFuzokuTatemonoToukiLineParser psrFuzoku = new TkbFuzokuTatemonoToukiLineParser(Format, Hyoudaibu.FuzokuTatemonoToukiLines);

                // The loop also ends when the reader runs out of lines before any region-end line.
                while (Reader.HasMoreLines())
                {
                    // 過去にMoveNextLineが発生した時、判定用行に戻るため、
                    // カウンターを使用して判定。
                    int idxBefore = Reader.CurrentIdx;

                    // A region-end ruled line ends the title section; it is consumed so the next
                    // parser starts on the line after it.
                    if (Reader.CurrentLine.IsRegionEndKeisenLine())
                    {
                        Reader.MoveNextLine();
                        return;
                    }

                    // The first sub-parser whose IsMatch accepts the line handles it, so the order
                    // matters; for example, psrSyozaiNo is tried before psrSyozai, whose key
                    // .*所.*在.* also fits a line labeled 所在図番号.
                    if (psrTaimon.IsMatch(Reader))
                    {
                        psrTaimon.Parse(Reader);
                    }
                    else if (psrSyozaiNo.IsMatch(Reader))
                    {
                        psrSyozaiNo.Parse(Reader);
                    }
                    else if (psrSyozai.IsMatch(Reader))
                    {
                        psrSyozai.Parse(Reader);
                    }
                    else if (psrKaoku.IsMatch(Reader))
                    {
                        psrKaoku.Parse(Reader);
                    }
                    else if (psrTatemono.IsMatch(Reader))
                    {
                        psrTatemono.Parse(Reader);
                    }
                    else if (psrFuzoku.IsMatch(Reader))
                    {
                        psrFuzoku.Parse(Reader);
                    }

                    // If no sub-parser matched, or one matched without moving the reader, step one
                    // line so the loop always advances.
                    if (idxBefore == Reader.CurrentIdx)
                    {
                        Reader.MoveNextLine();
                    }
                }
            }

            /// <summary>
            /// 建物の表題部情報解析器。
            /// </summary>
            class TatemonoL1Parser : TkbFudousanAltRecordParserBase
            {
                TkbTatemonoHyoudaibu _hyoudaibu;

                public TatemonoL1Parser(TkbFormat fmt, TkbTatemonoHyoudaibu hyoudaibu)
                    : base(fmt, AltPattern)
                {
                    _hyoudaibu = hyoudaibu;
                }

                /// <summary>
                /// The header row always gives 調製. Its last column is 不動産番号 in the new format and
                /// 所在図番号 in the old one, so TatemonoL2Parser reads the other number from the next
                /// row in each format.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader, Match mc)
                {
                    reader.AddCurrentLineMatchGroupValue(mc.Groups["chousei"], _hyoudaibu.Chousei.RawText);
                    if (Format.IsNewFormat)
                    {
                        reader.AddCurrentLineMatchGroupValue(mc.Groups["fbangou"], _hyoudaibu.FudousanBangou.RawText);
                    }
                    else
                    {
                        reader.AddCurrentLineMatchGroupValue(mc.Groups["chizu"], _hyoudaibu.ZuBangou.RawText);
                    }
                }

                /// <summary>
                /// Public because IsMatchLine tests its match-test pattern; the first set is the
                /// new format and the second the old, in the order the TkbFudousanRecordAltPattern
                /// constructor takes them.
                /// </summary>
                public static readonly TkbFudousanRecordAltPattern AltPattern = new TkbFudousanRecordAltPattern(
                    new TkbFudousanRecordPattern(@"┃(?<title>.*表.*題.*部.*主.*建.*物.*表.*示.*)│調製│(?<chousei>.*)│不動産番号│(?<fbangou>.*)┃",
                                                 @"┃(?<title>.*)│.*│(?<chousei>.*)│.*│(?<fbangou>.*)┃"),
                    new TkbFudousanRecordPattern(@"┃(?<title>.*表.*題.*部.*.*主.*建.*物.*表.*示.*)│調製(?<chousei>.*)│所在図番号│(?<chizu>.*)┃",
                                                 @"┃(?<title>.*)│(?<chousei>.*)│.*│(?<chizu>.*)┃"));
            }

            /// <summary>
            /// 建物の所在図番号解析器。
            /// </summary>
            class TatemonoL2Parser : TkbFudousanAltRecordParserBase
            {
                TkbTatemonoHyoudaibu _hyoudaibu;

                public TatemonoL2Parser(TkbFormat fmt, TkbTatemonoHyoudaibu hyoudaibu)
                    : base(fmt, AltPattern)
                {
                    _hyoudaibu = hyoudaibu;
                }

                /// <summary>
                /// Mirrors TatemonoL1Parser: the second row carries 所在図番号 in the new format and
                /// 不動産番号 in the old one.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader, Match mc)
                {
                    if (Format.IsNewFormat)
                    {
                        reader.AddCurrentLineMatchGroupValue(mc.Groups["chizu"], _hyoudaibu.ZuBangou.RawText);
                    }
                    else
                    {
                        reader.AddCurrentLineMatchGroupValue(mc.Groups["fbangou"], _hyoudaibu.FudousanBangou.RawText);
                    }
                }

                /// <summary>
                /// Each set pairs a test pattern keyed on the row label with a loose pattern that
                /// captures only the last column.
                /// </summary>
                static readonly TkbFudousanRecordAltPattern AltPattern = new TkbFudousanRecordAltPattern(
                   new TkbFudousanRecordPattern(@"┃.*所在図番号.*│(?<chizu>.*)┃",
                                                @"┃.*│(?<chizu>.*)┃"),
                   new TkbFudousanRecordPattern(@"┃.*不.*動.*産.*番.*号.*│(?<fbangou>.*)┃",
                                                @"┃.*│(?<fbangou>.*)┃"));
            }
        }
    }
}
