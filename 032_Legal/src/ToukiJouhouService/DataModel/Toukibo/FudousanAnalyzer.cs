/*
 * Analyzes real-estate register text: GetParser recognizes the Kouku and Otsuku rights-section
 * title lines and gives each section to its own KenriToukiParser, bound to the matching collection
 * of FudousanToukibo. That parser skips ahead to the column header, then runs ToukiLineParser over
 * and over until a region-end line. Each ToukiLineParser matches table rows with the new-format or
 * old-format column pattern picked from Format. It also copies every captured column into a new
 * TkbKenribuToukiLine under one TkbKenribuToukiWaku.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
  /// <summary>
  /// 不動産情報専用の分析処理。
  /// </summary>
  internal abstract class FudousanAnalyzer : AnalyzerBase {
    private const string KOUKU_MPTN = "┃.*権.*利.*部.*甲.*区.*所.*有.*権.*事.*項.*┃";
    private const string OTSUKU_MPTN = "┃.*権.*利.*部.*乙.*区.*所.*有.*権.*以.*外.*事.*項.*┃";
    private KenriToukiParser _psrKouku;
    private KenriToukiParser _psrOtsuku;

    public abstract TkbFudousanToukibo FudousanToukibo { get; }

    protected FudousanAnalyzer(TkbFormat fmt) : base(fmt) { }
    protected override TkbRegionParser GetParser() {
      // Each section parser is made at most once per analyzer. A later line that matches the same
      // title falls through to the base GetParser, which returns null, and the outer loop skips
      // it. Because the fields are never reset, a reused analyzer does not parse these sections
      // again.
      if (_psrKouku == null && Reader.IsRegexMatch(KOUKU_MPTN)) {
        _psrKouku = new KenriToukiParser(this, FudousanToukibo.Kouku);
        return _psrKouku;
      } else if (_psrOtsuku == null && Reader.IsRegexMatch(OTSUKU_MPTN)) {
        _psrOtsuku = new KenriToukiParser(this, FudousanToukibo.Otsuku);
        return _psrOtsuku;
      } else {
        return base.GetParser();
      }
    }

    #region 区画の解析　共通処理
    /// <summary>
    /// 不動産登記簿の権利部各区画解析ルーチン。
    /// </summary>
    private class KenriToukiParser : TkbRegionParser {
      /// <summary>
      /// Matches the column header row of a rights section, again allowing padding between
      /// characters.
      /// </summary>
      private const string KENRI_HEADER_PTN = "┃.*順.*位.*番.*号.*│.*登.*記.*の.*目.*的.*│.*│.*権.*利.*者.*そ.*の.*他.*の.*事.*項.*┃";

      /// <summary>
      /// ルートの登記域。
      /// </summary>
      private TkbKenribuToukiWakuCollection RootToukiLines { get; set; }
      public KenriToukiParser(AnalyzerBase analyzer, TkbKenribuToukiWakuCollection syutoukiLines)
        : base(analyzer) {
        RootToukiLines = syutoukiLines;
      }

      public override void Parse() {
        while (Reader.HasMoreLines()) {
          // A region end met before any header closes the section with no records. Consuming the
          // line keeps the outer loop from seeing it again.
          if (Reader.CurrentLine.IsRegionEndKeisenLine()) {
            // 区画の終了：通常は先にループの戻りにぶつかる
            Reader.MoveNextLine();
            return;
          } else if (Reader.IsRegexMatch(KENRI_HEADER_PTN)) {
            // 権利区画のヘッダー行は読み飛ばす
            Reader.MoveNextLine();
            if (Reader.HasMoreLines()) {
              Reader.MoveNextLine();
            }
            break;
          } else {
            Reader.MoveNextLine();
          }
        }

        // 以下、権利部の解析
        while (Reader.HasMoreLines()) {
          int curPos = Reader.CurrentIdx;
          if (Reader.CurrentLine.IsRegionEndKeisenLine()) {
            // 区画の終了：通常は先にループの戻りにぶつかる
            Reader.MoveNextLine();
            return;
          }

          // A fresh parser each pass means a fresh _rootTouki, so each run of consecutive records
          // goes into its own new waku. For example, two record blocks divided by a line that is
          // neither a record nor a delimiter give two waku.
          ToukiLineParser psrToukiLine = new ToukiLineParser(this.Format, this);
          psrToukiLine.Parse(Reader);

          // If ToukiLineParser matched nothing, the line is dropped so this loop cannot stall on
          // it.
          if (curPos == Reader.CurrentIdx) {
            Reader.MoveNextLine();  // ここまでで1行も使われなかった場合は、この行を捨てる
          }
        }
        return;
      }

      /// <summary>
      /// 登記行レコード毎の解析ルーチン。
      /// </summary>
      private class ToukiLineParser : TkbFudousanAltRecordParserBase {
        /// <summary>
        /// 上位の登記行解析子。
        /// </summary>
        private KenriToukiParser _toukiParser;
        /// <summary>
        /// 登記行１行。
        /// </summary>
        private TkbKenribuToukiLine _curLine;
        /// <summary>
        /// 構成されているルートの登記域。
        /// </summary>
        private TkbKenribuToukiWaku _rootTouki;

        /// <summary>
        /// Shared by all instances. The new form has four columns, and the old form adds a fifth
        /// column, gennin (原因). The TkbFudousanRecordAltPattern picks which form to use from
        /// Format.
        /// </summary>
        private static readonly TkbFudousanRecordAltPattern AltPattern = new TkbFudousanRecordAltPattern(
          new TkbFudousanRecordPattern( // 新形式
            @"┃.*順位番号.*│.*登.*記.*の.*目.*的.*│.*受付.*│.*権.*利.*者.*そ.*の.*他.*の.*事.*項.*┃",
            @"┃(?<junni>.*)│(?<mokuteki>.*)│(?<uketsuke>.*)│(?<kenrisya>.*)┃",
            @"┃.*├.*┼.*┼.*┨"
          ),
          new TkbFudousanRecordPattern( // 旧形式
            @"┃.*順位番号.*│.*登.*記.*の.*目.*的.*│.*受付.*│.*原.*因.*│.*権.*利.*者.*そ.*の.*他.*の.*事.*項.*┃",
            @"┃(?<junni>.*)│(?<mokuteki>.*)│(?<uketsuke>.*)│(?<gennin>.*)│(?<kenrisya>.*)┃",
            @"┃.*├.*┼.*┼.*┼.*┨"
          )
        );

        public ToukiLineParser(TkbFormat fmt, KenriToukiParser toukiParser)
          : base(fmt, AltPattern) {
          _toukiParser = toukiParser;
        }

        /// <summary>
        /// The waku is made on the first record only. Every record after it, including one that
        /// follows a delimiter line, adds one more line to that same waku.
        /// </summary>
        protected override void OnNewRecord() {
          if (_rootTouki == null) {
            _rootTouki = _toukiParser.RootToukiLines.AddNewToukiWaku();
          }
          _curLine = _rootTouki.AddNewToukiLine();
        }

        /// <summary>
        /// Each named group is passed together with the RawText of its cell on the current record
        /// line, so a record that spans several text lines feeds the same cells once per line.
        /// </summary>
        protected override void OnMatch(TkbTextReader reader, System.Text.RegularExpressions.Match mc) {
          reader.AddCurrentLineMatchGroupValue(mc.Groups["junni"], _curLine.JunniBangou.RawText);
          reader.AddCurrentLineMatchGroupValue(mc.Groups["mokuteki"], _curLine.Mokuteki.RawText);
          reader.AddCurrentLineMatchGroupValue(mc.Groups["uketsuke"], _curLine.Uketsuke.RawText);
          reader.AddCurrentLineMatchGroupValue(mc.Groups["kenrisya"], _curLine.KenrisyaSonota.RawText);
          // The gennin group exists only in the old-format pattern, so its cell is created lazily
          // and filled only when the format is not new.
          if (!Format.IsNewFormat) {
            if (_curLine.Gennin == null) {
              _curLine.Gennin = new TkbSingleLineToukiItemCell();
            }
            reader.AddCurrentLineMatchGroupValue(mc.Groups["gennin"], _curLine.Gennin.RawText);
          }
        }
      }

    }
    #endregion
  }
}
