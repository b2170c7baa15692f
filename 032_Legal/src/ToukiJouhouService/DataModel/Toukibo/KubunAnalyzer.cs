/*
 * Builds one TkbKubunToukibo from a boxed text printout by handing the analyzer's reader to one
 * region parser at a time. GetParser starts IttouHyoudaibuParser or SenyuuHyoudaibuParser when the
 * current line matches its start pattern, at most once each, and otherwise defers to
 * FudousanAnalyzer. Each region parser walks lines until a region end rule line and gives every
 * line to the first of its record parsers that accepts it; if no parser moved the reader, it steps
 * one line itself. Record parsers copy regex group text from the current line into the shared
 * toukibo through AddCurrentLineMatchGroupValue. Parsers with two pattern alternatives are built
 * with the TkbFormat, and the tkhizuke column is read only when the format is not new.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
    using System.Text.RegularExpressions;
    using Legal.ToukiJouhouService.DataModel;

    /// <summary>
    /// 区分建物登記簿の解析クラス
    /// </summary>
    internal class KubunAnalyzer : FudousanAnalyzer {

        /// <summary>
        /// The toukibo is created here, before any parser exists, because every region parser
        /// handed out by GetParser writes into its KubunHyoudaibu.
        /// </summary>
        public KubunAnalyzer(TkbFormat fmt)
            : base(fmt) {
            _toukibo = new TkbKubunToukibo(fmt);
        }

        /// <summary>
        /// The single result object; FudousanToukibo and GetToukibo both return this same instance.
        /// </summary>
        private TkbKubunToukibo _toukibo;
        /// <summary>
        /// Null until the Ittou start line is first seen. Once it is set, GetParser never hands
        /// this parser out again, so a later line matching the same start pattern falls through to
        /// base.GetParser.
        /// </summary>
        private IttouHyoudaibuParser _psrIttouHyoudai;
        /// <summary>
        /// Follows the same once-only rule as _psrIttouHyoudai, for the Senyuu region.
        /// </summary>
        private SenyuuHyoudaibuParser _psrSenyuuHyoudai;

        public override TkbFudousanToukibo FudousanToukibo {
            get { return _toukibo; }
        }
        public override TkbToukibo GetToukibo() {
            return _toukibo;
        }

        /// <summary>
        /// The Ittou test runs before the Senyuu test, so a line matching both start patterns opens
        /// the Ittou region. Both region parsers receive the same KubunHyoudaibu, so the two
        /// regions fill one object.
        /// </summary>
        protected override TkbRegionParser GetParser() {
            if (_psrIttouHyoudai == null &&
                IttouHyoudaibuParser.IsMatchLine(this)) {
                _psrIttouHyoudai = new IttouHyoudaibuParser(this, _toukibo.KubunHyoudaibu);
                return _psrIttouHyoudai;
            }
            if (_psrSenyuuHyoudai == null &&
                SenyuuHyoudaibuParser.IsMatchLine(this)) {
                _psrSenyuuHyoudai = new SenyuuHyoudaibuParser(this, _toukibo.KubunHyoudaibu);
                return _psrSenyuuHyoudai;
            }

            return base.GetParser();
        }

        public const string ITTOU_MPTN = 
                @"┃.*専有部分.*家屋番号.*│(?<kaoku>.*)┃";

        #region 一棟の建物の表示

        #region class IttouHyoudaibuParser
        /// <summary>
        /// Reads the Ittou region into the KubunHyoudaibu passed in. Parse runs from the start line
        /// up to and including the region end rule line, or to the end of input.
        /// </summary>
        private class IttouHyoudaibuParser : TkbRegionParser {
            /// <summary>
            /// Uses the L1 record pattern's MatchTestPattern, so region detection and the first
            /// record parser share one pattern; editing RecordPattern changes both.
            /// </summary>
            public static bool IsMatchLine(AnalyzerBase analyzer) {
                string pattern = IttouL1Parser.RecordPattern.MatchTestPattern;
                return analyzer.Reader.IsRegexMatch(pattern);
            }
            public IttouHyoudaibuParser(AnalyzerBase analyzer, TkbKubunHyoudaibu hyoudaibu)
                : base(analyzer) {
                Hyoudaibu = hyoudaibu;
            }
            private TkbKubunHyoudaibu Hyoudaibu { get; set; }
            /// <summary>
            /// Each record parser is bound to its own target inside Hyoudaibu, so the dispatch
            /// below only decides which parser reads the current line.
            /// </summary>
            public override void Parse() {
                IttouL1Parser psrL1 = new IttouL1Parser(Hyoudaibu.IttouHyoudaibu);
                IttouL2Parser psrL2 = new IttouL2Parser(Format, Hyoudaibu);
                TkbSyozaiParser psrSyozai = new TkbSyozaiParser(Hyoudaibu.SyozaiLines);
                TkbTatemonoMeisyouParser psrMeisyou = new TkbTatemonoMeisyouParser(
                    Hyoudaibu.IttouHyoudaibu.IttouTatemonoMeisyou);
                IttouTatemonoToukiLineParser psrTouki = new IttouTatemonoToukiLineParser(this.Format,
                    Hyoudaibu.IttouHyoudaibu.IttouTatemonoToukiLines);
                IttouShikichikenLineParser psrShikichiken = new IttouShikichikenLineParser(
                    Hyoudaibu.IttouHyoudaibu.IttouShikichikenLines);
                while (Reader.HasMoreLines()) {
                    int prevIdx = Reader.CurrentIdx;
                    // The end rule line is consumed before breaking, so the analyzer resumes on
                    // the line after the region.
                    if (Reader.CurrentLine.IsRegionEndKeisenLine()) {
                        Reader.MoveNextLine();
                        break;
                    }
                    // The first match wins, so the order L1, L2, syozai, meisyou, touki,
                    // shikichiken decides which parser gets a line that several patterns would
                    // accept.
                    if (psrL1.IsMatch(Reader)) {
                        psrL1.Parse(Reader);
                    } else if (psrL2.IsMatch(Reader)) {
                        psrL2.Parse(Reader);
                    } else if (psrSyozai.IsMatch(Reader)) {
                        psrSyozai.Parse(Reader);
                    } else if (psrMeisyou.IsMatch(Reader)) {
                        psrMeisyou.Parse(Reader);
                    } else if (psrTouki.IsMatch(Reader)) {
                        psrTouki.Parse(Reader);
                    } else if (psrShikichiken.IsMatch(Reader)) {
                        psrShikichiken.Parse(Reader);
                    }

                    // This step runs when no parser matched, or when the matching parser consumed
                    // nothing. It keeps the loop moving; without it, an unrecognised line would be
                    // retried forever.
                    if (prevIdx == Reader.CurrentIdx) {
                        Reader.MoveNextLine();
                    }
                }
            }

            #region 一棟の建物の表示(L1部)

            /// <summary>
            /// Collects the kaoku cell of the L1 row into SenyuububunKaokuBangou.
            /// </summary>
            private class IttouL1Parser : TkbFudousanRecordParser {
                /// <summary>
                /// The first pattern is ITTOU_MPTN. The second is looser: it needs only a ┃-framed
                /// line with a │ and captures the text after the last │ under the same kaoku name,
                /// so OnMatch works with either pattern.
                /// </summary>
                public static readonly TkbFudousanRecordPattern RecordPattern =
                    new TkbFudousanRecordPattern(
                            ITTOU_MPTN,
                            @"┃.*│(?<kaoku>.*)┃"
                    );
                public IttouL1Parser(TkbIttouHyoudaibu hyoudaibu)
                    : base(RecordPattern) {
                    _hyoudaibu = hyoudaibu;
                }
                private TkbIttouHyoudaibu _hyoudaibu;
                /// <summary>
                /// Adds the kaoku group text of the current line to SenyuububunKaokuBangou; it does
                /// not trim or check the text here.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["kaoku"],
                        _hyoudaibu.SenyuububunKaokuBangou);
                }
            }

            #endregion

            #region 一棟の建物の表示(L2部)

            /// <summary>
            /// Reads the chousei and chizu cells of the Ittou title row into Chousei and ZuBangou
            /// of the kubun hyoudaibu.
            /// </summary>
            private class IttouL2Parser : TkbFudousanAltRecordParserBase {
                /// <summary>
                /// The two alternatives differ only in whether a │ separates the 調製 label from the
                /// chousei cell; in the second, chousei starts right after the label. Both define
                /// chousei and chizu, so OnMatch needs no format check. The alternative is picked
                /// with the TkbFormat given to the base constructor, the same way
                /// GetRecordPattern(analyzer.Format) picks one in SenyuuHyoudaibuParser.
                /// </summary>
                public static readonly TkbFudousanRecordAltPattern AltPattern =
                    new TkbFudousanRecordAltPattern(
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*一.*棟.*建.*物.*" +
                            @"│調製" + @"│(?<chousei>.*)" +
                            @"│所在図番号" + @"│(?<chizu>.*)┃",
                            @"┃.*│.*│(?<chousei>.*)" +
                            @"│.*│(?<chizu>.*)┃"
                        ),
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*一.*棟.*建.*物.*" +
                            @"│調製" + @"(?<chousei>.*)" +
                            @"│所在図番号" + @"│(?<chizu>.*)┃",
                            @"┃.*│(?<chousei>.*)" +
                            @"│.*│(?<chizu>.*)┃"
                        )
                    );

                public IttouL2Parser(TkbFormat fmt, TkbKubunHyoudaibu hyoudaibu)
                    : base(fmt, AltPattern) {
                    _hyoudaibu = hyoudaibu;
                }
                private TkbKubunHyoudaibu _hyoudaibu;
                /// <summary>
                /// Writes both captured cells of the current line, chousei first, into the RawText
                /// of their targets.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["chousei"],
                        _hyoudaibu.Chousei.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["chizu"],
                        _hyoudaibu.ZuBangou.RawText);
                }
            }
            #endregion

            #region 一棟の建物の表示(建物情報部)

            /// <summary>
            /// Builds one TkbTatemonoToukiLine per record of the Ittou building table, filling
            /// kouzou, yukamenseki, gennin and, for the non-new format, tkhizuke.
            /// </summary>
            private class IttouTatemonoToukiLineParser : TkbFudousanAltRecordParserBase {
                /// <summary>
                /// In the first alternative the 原因及びその日付 and 登記の日付 headings share one cell, giving
                /// three columns and a separator with two ┼. The second has four columns, a
                /// tkhizuke group and three ┼. Because only the second defines tkhizuke, OnMatch's
                /// IsNewFormat check must stay in step with it.
                /// </summary>
                private static readonly TkbFudousanRecordAltPattern AltPattern =
                    new TkbFudousanRecordAltPattern(
                        new TkbFudousanRecordPattern(
                            @"┃.*構.*造.*" + @"│.*床.*面.*積.*" +
                                @"│.*原因及びその日付.*登記の日付.*┃",
                            @"┃(?<kouzou>.*)" + @"│(?<yukamenseki>.*)" +
                                @"│(?<gennin>.*)┃",
                            @"┠.*┼.*┼.*┨"
                        ),
                        new TkbFudousanRecordPattern(
                            @"┃.*構.*造.*" + @"│.*床.*面.*積.*" +
                                @"│.*原.*因.*及.*び.*そ.*の.*日.*付.*" +
                                @"│.*登.*記.*の.*日.*付.*┃",
                            @"┃(?<kouzou>.*)" + @"│(?<yukamenseki>.*)" +
                                @"│(?<gennin>.*)" +
                                @"│(?<tkhizuke>.*)┃",
                            @"┠.*┼.*┼.*┼.*┨"
                        )
                    );
                public IttouTatemonoToukiLineParser(TkbFormat fmt, TkbTatemonoToukiLineCollection toukiLines)
                    : base(fmt, AltPattern) {
                    _toukiLines = toukiLines;
                }
                private TkbTatemonoToukiLineCollection _toukiLines;
                private TkbTatemonoToukiLine _curLine;
                /// <summary>
                /// If IsMatch accepts the current line, that line is stepped over. Then one rule
                /// line is stepped over if present, so the reader is past the heading and its rule.
                /// </summary>
                protected override void OnBeforeParse(TkbTextReader reader) {
                    if (this.IsMatch(reader)) {
                        reader.MoveNextLine();
                    }
                    if (reader.CurrentLine.IsKeisenLine()) {
                        reader.MoveNextLine();
                    }
                }
                /// <summary>
                /// The new line is added to the collection at once and then filled in place by
                /// OnMatch. A record therefore appears in _toukiLines even if later rows add
                /// nothing to it.
                /// </summary>
                protected override void OnNewRecord() {
                    _curLine = new TkbTatemonoToukiLine();
                    _toukiLines.Add(_curLine);
                }
                /// <summary>
                /// Writes through _curLine without checking it, so OnNewRecord must have run for
                /// the current record before this is called.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["kouzou"],
                        _curLine.Kouzou.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["yukamenseki"],
                        _curLine.Yukamenseki.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["gennin"],
                        _curLine.GenninHizuke);
                    // tkhizuke is read only when the format is not new. ToukiHizuke is the one
                    // target here that may still be null, so it is created on first use.
                    if (!this.Format.IsNewFormat) {
                        if (_curLine.ToukiHizuke == null) {
                            _curLine.ToukiHizuke = new TJSCharText();
                        }
                        reader.AddCurrentLineMatchGroupValue(
                            mc.Groups["tkhizuke"],
                            _curLine.ToukiHizuke);
                    }
                }
            }
            #endregion

            #region 一棟の建物の表示(敷地権情報部)

            /// <summary>
            /// Builds one TkbIttouShikichikenLine per row of the Ittou shikichiken table. The table
            /// has five columns: fugou, syozai, chimoku, chiseki and tkhizuke.
            /// </summary>
            private class IttouShikichikenLineParser : TkbFudousanRecordParser {
                /// <summary>
                /// This parser has a single pattern, so unlike the other table parsers it takes no
                /// format. The separator has four ┼, one for each boundary between the five
                /// columns.
                /// </summary>
                private static readonly TkbFudousanRecordPattern RecordPattern =
                    new TkbFudousanRecordPattern(
                        @"┃.*表.*題.*部.*敷.*地.*権.*目.*的.*土.*地.*の.*表.*示.*.*┃",
                        @"┃(?<fugou>.*)" + @"│(?<syozai>.*)" +
                            @"│(?<chimoku>.*)" + @"│(?<chiseki>.*)" +
                            @"│(?<tkhizuke>.*)┃",
                        @"┠.*┼.*┼.*┼.*┼.*┨"
                    );

                public IttouShikichikenLineParser(TkbIttouShikichikenLineCollection toukiLines)
                    : base(RecordPattern) {
                    _toukiLines = toukiLines;
                }
                private TkbIttouShikichikenLineCollection _toukiLines;
                private TkbIttouShikichikenLine _curLine;
                /// <summary>
                /// When the current line is accepted, it and up to three more lines are stepped
                /// over. HasMoreLines is checked before each extra step, so short input stops
                /// early.
                /// </summary>
                protected override void OnBeforeParse(TkbTextReader reader) {
                    if (this.IsMatch(reader)) {
                        reader.MoveNextLine();
                        if (reader.HasMoreLines()) {
                            reader.MoveNextLine();
                            if (reader.HasMoreLines()) {
                                reader.MoveNextLine();
                                if (reader.HasMoreLines()) {
                                    reader.MoveNextLine();
                                }
                            }
                        }
                    }
                }
                /// <summary>
                /// Uses the same add-then-fill order as the building table: the new line is already
                /// in the collection when OnMatch writes to it.
                /// </summary>
                protected override void OnNewRecord() {
                    _curLine = new TkbIttouShikichikenLine();
                    _toukiLines.Add(_curLine);
                }
                /// <summary>
                /// Adds each cell of the current row to its field in column order. tkhizuke is read
                /// with no format check because the only pattern always defines it.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["fugou"],
                        _curLine.TochiFugou.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["syozai"],
                        _curLine.SyozaiChiban.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["chimoku"],
                        _curLine.Chimoku.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["chiseki"],
                        _curLine.Chiseki.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["tkhizuke"],
                        _curLine.ToukiHizuke);
                }
            }
            #endregion
        }
        #endregion

        #endregion

        #region 専有部分の家屋番号と表示

        #region class SenyuuHyoudaibuParser

        /// <summary>
        /// Reads the Senyuu region into the same KubunHyoudaibu that the Ittou region fills.
        /// </summary>
        private class SenyuuHyoudaibuParser : TkbRegionParser {
            /// <summary>
            /// Unlike the Ittou test, this start pattern depends on the format: SenyuuL1Parser's
            /// alternatives are resolved with analyzer.Format before MatchTestPattern is taken.
            /// </summary>
            public static bool IsMatchLine(AnalyzerBase analyzer) {
                string pattern = SenyuuL1Parser.AltPattern.GetRecordPattern(
                        analyzer.Format).MatchTestPattern;
                return analyzer.Reader.IsRegexMatch(pattern);
            }
            public SenyuuHyoudaibuParser(AnalyzerBase analyzer, TkbKubunHyoudaibu hyoudaibu)
                : base(analyzer) {
                Hyoudaibu = hyoudaibu;
            }
            private TkbKubunHyoudaibu Hyoudaibu { get; set; }
            /// <summary>
            /// Builds one record parser per target in Hyoudaibu, including separate parsers for
            /// main and fuzoku building rows.
            /// </summary>
            public override void Parse() {
                SenyuuL1Parser psrL1 = new SenyuuL1Parser(Format, Hyoudaibu);
                SenyuuL2Parser psrL2 = new SenyuuL2Parser(Hyoudaibu);
                TkbKaokuBangouParser psrBangou = new TkbKaokuBangouParser(
                    Hyoudaibu.KaokuBangouLines);
                TkbTatemonoMeisyouParser psrMeisyou = new TkbTatemonoMeisyouParser(
                    Hyoudaibu.TatemonoMeisyou);
                TkbTatemonoToukiLineParser psrTouki = new TkbTatemonoToukiLineParser(this.Format,
                    Hyoudaibu.TatemonoToukiLines);
                TkbFuzokuTatemonoToukiLineParser psrFuzoku =
                    new TkbFuzokuTatemonoToukiLineParser(this.Format,
                    Hyoudaibu.FuzokuTatemonoToukiLines);
                ShikichikenLineParser psrShikichiken = new ShikichikenLineParser(this.Format,
                    Hyoudaibu.ShikichikenLines);
                while (Reader.HasMoreLines()) {
                    int prevIdx = Reader.CurrentIdx;
                    // As in the Ittou loop, the end rule line is consumed so the analyzer resumes
                    // after the region.
                    if (Reader.CurrentLine.IsRegionEndKeisenLine()) {
                        Reader.MoveNextLine();
                        break;
                    }
                    // The first match wins, in the order L1, L2, bangou, meisyou, touki, fuzoku,
                    // shikichiken; moving a branch changes which parser gets lines that several
                    // patterns accept.
                    if (psrL1.IsMatch(Reader)) {
                        psrL1.Parse(Reader);
                    } else if (psrL2.IsMatch(Reader)) {
                        psrL2.Parse(Reader);
                    } else if (psrBangou.IsMatch(Reader)) {
                        psrBangou.Parse(Reader);
                    } else if (psrMeisyou.IsMatch(Reader)) {
                        psrMeisyou.Parse(Reader);
                    } else if (psrTouki.IsMatch(Reader)) {
                        psrTouki.Parse(Reader);
                    } else if (psrFuzoku.IsMatch(Reader)) {
                        psrFuzoku.Parse(Reader);
                    } else if (psrShikichiken.IsMatch(Reader)) {
                        psrShikichiken.Parse(Reader);
                    }
                    // Steps one line whenever no parser moved the reader, so an unrecognised line
                    // cannot stall the loop.
                    if (prevIdx == Reader.CurrentIdx) {
                        Reader.MoveNextLine();
                    }
                }
            }

            #region 専有部分の家屋番号と表示(L部1)
            /// <summary>
            /// Reads the Senyuu title row. Only the first alternative carries an fbangou cell.
            /// </summary>
            private class SenyuuL1Parser : TkbFudousanAltRecordParserBase {
                /// <summary>
                /// In the first alternative, the title row ends with a 不動産番号 label and its value
                /// cell. The second is the title row alone, and its second pattern captures no
                /// group.
                /// </summary>
                public static readonly TkbFudousanRecordAltPattern AltPattern =
                    new TkbFudousanRecordAltPattern(
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*専.*有.*部.*分.*建" +
                                @".*物.*表.*示.*" +
                                @"│.*不動産番号.*│(?<fbangou>.*)┃",
                            @"┃.*│.*│(?<fbangou>.*)┃"
                        ),
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*専.*有.*部.*分.*建" +
                                @".*物.*表.*示.*┃",
                            @"┃.*┃"
                        )
                    );
                public SenyuuL1Parser(TkbFormat fmt, TkbKubunHyoudaibu hyoudaibu)
                    : base(fmt, AltPattern) {
                    _hyoudaibu = hyoudaibu;
                }
                private TkbKubunHyoudaibu _hyoudaibu;
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    // fbangou exists only in the first alternative, so it is read only for the new
                    // format. For other formats the title row is matched but nothing is stored.
                    if (this.Format.IsNewFormat) {
                        reader.AddCurrentLineMatchGroupValue(
                            mc.Groups["fbangou"],
                            _hyoudaibu.FudousanBangou.RawText);
                    }
                }
            }
            #endregion

            #region 専有部分の家屋番号と表示(L部2)

            /// <summary>
            /// Reads a standalone row labelled 不動産番号 into the same FudousanBangou text that
            /// SenyuuL1Parser fills in the new format.
            /// </summary>
            private class SenyuuL2Parser : TkbFudousanRecordParser {
                private static readonly TkbFudousanRecordPattern RecordPattern =
                    new TkbFudousanRecordPattern(
                        @"┃.*不.*動.*産.*番.*号.*" + @"│(?<fbangou>.*)┃",
                        @"┃.*│(?<fbangou>.*)┃"
                    );
                public SenyuuL2Parser(TkbKubunHyoudaibu hyoudaibu)
                    : base(RecordPattern) {
                    _hyoudaibu = hyoudaibu;
                }
                private TkbKubunHyoudaibu _hyoudaibu;

                /// <summary>
                /// Has no format check, because the single pattern always defines fbangou.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["fbangou"],
                        _hyoudaibu.FudousanBangou.RawText);
                }
            }

            #endregion

            #region 専有部分の家屋番号と表示(敷地権情報部)

            /// <summary>
            /// Builds one TkbShikichikenLine per row of the Senyuu shikichiken table: fugou,
            /// syurui, wariai, gennin and, in the second alternative, tkhizuke.
            /// </summary>
            private class ShikichikenLineParser : TkbFudousanAltRecordParserBase {
                /// <summary>
                /// Both alternatives share the heading pattern. They differ in column count (four
                /// or five) and in the matching separator (three or four ┼).
                /// </summary>
                private static readonly TkbFudousanRecordAltPattern AltPattern =
                    new TkbFudousanRecordAltPattern(
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*敷.*地.*権.*の.*表.*示.*┃",
                            @"┃(?<fugou>.*)" + @"│(?<syurui>.*)" +
                                @"│(?<wariai>.*)" + @"│(?<gennin>.*)┃",
                            @"┠.*┼.*┼.*┼.*┨"
                        ),
                        new TkbFudousanRecordPattern(
                            @"┃.*表.*題.*部.*敷.*地.*権.*の.*表.*示.*┃",
                            @"┃(?<fugou>.*)" + @"│(?<syurui>.*)" +
                                @"│(?<wariai>.*)" + @"│(?<gennin>.*)" +
                                @"│(?<tkhizuke>.*)┃",
                            @"┠.*┼.*┼.*┼.*┼.*┨"
                        )
                    );

                public ShikichikenLineParser(TkbFormat fmt, TkbShikichikenLineCollection toukiLines)
                    : base(fmt, AltPattern) {
                    _toukiLines = toukiLines;
                }
                private TkbShikichikenLineCollection _toukiLines;
                private TkbShikichikenLine _curLine;
                /// <summary>
                /// Steps past the accepted heading line and up to three following lines, with the
                /// same HasMoreLines guard as IttouShikichikenLineParser.
                /// </summary>
                protected override void OnBeforeParse(TkbTextReader reader) {
                    if (this.IsMatch(reader)) {
                        reader.MoveNextLine();
                        if (reader.HasMoreLines()) {
                            reader.MoveNextLine();
                            if (reader.HasMoreLines()) {
                                reader.MoveNextLine();
                                if (reader.HasMoreLines()) {
                                    reader.MoveNextLine();
                                }
                            }
                        }
                    }
                }
                /// <summary>
                /// Adds the new line to _toukiLines before OnMatch fills it, so every started
                /// record is kept.
                /// </summary>
                protected override void OnNewRecord() {
                    _curLine = new TkbShikichikenLine();
                    _toukiLines.Add(_curLine);
                }
                /// <summary>
                /// Dereferences _curLine, so OnNewRecord must have run for this record first.
                /// </summary>
                protected override void OnMatch(TkbTextReader reader,
                            Match mc) {
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["fugou"],
                        _curLine.TochiFugou.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["syurui"],
                        _curLine.Syurui.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["wariai"],
                        _curLine.Wariai.RawText);
                    reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["gennin"],
                        _curLine.GenninHizuke);
                    // Reads tkhizuke only for the non-new format, which matches the one
                    // alternative that defines it. ToukiHizuke is created on first use because it
                    // may still be null.
                    if (!this.Format.IsNewFormat) {
                        if (_curLine.ToukiHizuke == null) {
                            _curLine.ToukiHizuke = new TJSCharText();
                        }
                        reader.AddCurrentLineMatchGroupValue(
                        mc.Groups["tkhizuke"],
                        _curLine.ToukiHizuke);
                    }
                }
            }
            #endregion
        }
        #endregion


        #endregion
    }
}
