/*
 * Picks a parser for each region of a boxed register printout and collects the results in one
 * TkbSyougyouToukibo. The first GetParser call always returns HeaderParser, which reads the
 * company number from the heading lines up to the first rule line. Later calls read the item name
 * from the left column of the current line and its continuation lines, strip its whitespace, and
 * look it up in three name lists. Each list selects one table or list parser class. Names found in
 * no list, and lines without an item column, go to AnalyzerBase.GetParser.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
    using System;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using Legal.ToukiJouhouService.DataModel;

    /// <summary>
    /// 商業法人登記簿の解析クラス
    /// </summary>
    internal class SyougyouAnalyzer : AnalyzerBase {
        /// <summary>
        /// Creates the toukibo before any parser, since HeaderParser and every item parser write
        /// into it.
        /// </summary>
        internal SyougyouAnalyzer(TkbFormat fmt)
            : base(fmt) {
            _toukibo = new TkbSyougyouToukibo(fmt);
        }

        #region インスタンスフィールド

        private TkbSyougyouToukibo _toukibo;
        /// <summary>
        /// Null only before the first GetParser call. Setting it is what makes the header parser
        /// run once, and before every other parser.
        /// </summary>
        private HeaderParser _psrHeader;
        #endregion

        #region オーバーライド
        public override TkbToukibo GetToukibo() {
            return this._toukibo;
        }
        protected override TkbRegionParser GetParser() {
            if (this._psrHeader == null) {
                this._psrHeader = new HeaderParser(this, _toukibo);
                return this._psrHeader;
            }
            // A fresh parser is created for each matching item line, and the table parsers'
            // constructors add a new item to the toukibo. An item name seen twice therefore
            // produces two items.
            string koumokuNm = GetKoumokuRegion();
            if (!string.IsNullOrEmpty(koumokuNm)) {
                // The lists are checked in order and compared by exact string equality on the
                // whitespace-free name, so heading text that differs in any other character
                // matches no list.
                if (_useRirekiTableBasicToukiboItemParser.Contains(koumokuNm)) {
                    return new SyougyouRirekiTableBasicToukiboItemParser(
                        this, this._toukibo, koumokuNm);
                }
                if (_useRirekiTableCollectionItemParser.Contains(koumokuNm)) {
                    return new SyougyouRirekiTableCollectionItemParser(
                    this, this._toukibo, koumokuNm);
                }
                if (_useRirekiListBasicToukiboItemParser.Contains(koumokuNm)) {
                    return new SyougyouRirekiListBasicToukiboItemParser(
                    this, this._toukibo, koumokuNm);
                }
            }
            return base.GetParser();
        }
        /// <summary>
        /// 現在行から項目名を取得する
        /// </summary>
        /// <returns>項目名</returns>
        private string GetKoumokuRegion() {
            // The current line must be a ┃-framed row with a non-empty item column before the
            // first │; otherwise it has no item and an empty string is returned.
            Match mc = this.Reader.CurrentLine.RegexMatch(
                @"┃(?<item>[^│]+)│.+┃");
            if (!mc.Success) {
                return string.Empty;
            }
            string name = mc.Groups["item"].Value;
            for (int k = this.Reader.CurrentIdx + 1;
                        k < this.Reader.LineCount; k++) {
                TJSCharString line = this.Reader[k];
                mc = line.RegexMatch(@"┃(?<item>[^│]+)│.+");
                if (!mc.Success) {
                    mc = line.RegexMatch(
                        @"┃(?<item>[^├]+)├.+");
                }
                if (!mc.Success) {
                    break;
                }
                name += mc.Groups["item"].Value;
            }
            // char.IsWhiteSpace also counts the full-width space, so names spaced with either kind
            // of space compare equal to the list entries.
            StringBuilder retsb = new StringBuilder();
            foreach (char ch in name) {
                if (!char.IsWhiteSpace(ch)) {
                    retsb.Append(ch);
                }
            }
            return retsb.ToString();
        }
        /// <summary>
        /// 区画表形式の基本事項を解析する項目
        /// </summary>
        private static string[] _useRirekiTableBasicToukiboItemParser =
            new string[] {"商号", "名称", "会社法人等番号", "組合の名称", "本店",
                    "主たる事務所", "組合の主たる事務所", "会社成立の年月日",
                    "法人成立の年月日", "組合契約の効力が発生する年月日",
                    "単元株式数", "発行可能株式総数",
                    "発行済株式の総数並びに種類及び数", "資本金の額",
                    "公告をする方法", "法人の公告方法",
                    "貸借対照表に係る情報の提供を受けるために必要な事項" };
        /// <summary>
        /// 複数レコードを解析する項目
        /// </summary>
        private static string[] _useRirekiTableCollectionItemParser =
            new string[] {"役員に関する事項", "支店", "社員に関する事項",
                    "無限責任組合員・清算人に関する事項",
                    "組合員・清算人に関する事項", "支配人に関する事項",
                    "従たる事務所"
            };
        /// <summary>
        /// リスト形式の基本事項を解析する項目
        /// </summary>
        private static string[] _useRirekiListBasicToukiboItemParser =
            new string[] {"目的", "目的等", "組合の事業",
                    "株式の譲渡制限に関する規定",
                    "取締役等の会社に対する責任の免除に関する規定",
                    "役員等の法人に対する責任の免除に関する規定",
                    "社外取締役等の会社に対する責任の制限に関する規定",
                    "非業務執行取締役等の会社に対する責任の制限に関する規定",
                    "外部役員等の法人に対する責任の限度に関する規定",
                    "非業務執行理事等の法人に対する責任の限度に関する規定",
                    "株券を発行する旨の定め", "取締役会設置会社に関する事項",
                    "会計参与設置会社に関する事項",
                    "監査役設置会社に関する事項",
                    "監査役会設置会社に関する事項",
                    "委員会設置会社に関する事項",
                    "指名委員会等設置会社に関する事項",
                    "会計監査人設置会社に関する事項",
                    "清算人設置会社に関する事項",
                    "株主名簿管理人の氏名又は名称及び住所並びに営業所",
                    "監査等委員会設置会社に関する事項"

            };
        #endregion

        #region HeaderParser

        /// <summary>
        /// 表題部の解析クラス
        /// </summary>
        private class HeaderParser : TkbRegionParser {
            #region インスタンスプロパティ

            private TkbSyougyouToukibo Toukibo { get; set; }

            #endregion

            #region コンストラクタ

            public HeaderParser(
                    AnalyzerBase analyzer,
                    TkbSyougyouToukibo toukibo)
                : base(analyzer) {
                this.Toukibo = toukibo;
            }
            #endregion

            #region オーバーライド

            /// <summary>
            /// 解析を行う
            /// </summary>
            public override void Parse() {
                // Reads heading lines up to, but not including, the first rule line, leaving that
                // line for the next parser. Only the first line with either label sets
                // KaisyaHoujinBangou; foundFlg stops later lines from adding more text.
                bool foundFlg = false;
                while (Reader.HasMoreLines()) {
                    if (Reader.CurrentLine.IsKeisenLine()) {
                        break;
                    }
                    if (!foundFlg &&
                        Reader.IsRegexMatch(@"会社法人等番号")) {
                        Match mc = Reader.RegexMatch(
                            @"会社法人等番号(?<bangou>.*)");
                        if (mc.Success) {
                            Reader.AddCurrentLineMatchGroupValue(
                                mc.Groups["bangou"],
                                Toukibo.KaisyaHoujinBangou.RawText);
                            foundFlg = true;
                        }
                    } else if (!foundFlg &&
                        Reader.IsRegexMatch(@"管理番号")) {
                        // 管理番号 needs at least one full-width space after the label, and the value
                        // starts after those spaces. 会社法人等番号 captures everything after the label,
                        // spaces included.
                        Match mc = Reader.RegexMatch(
                            @"管理番号　+(?<bangou>.*)");
                        if (mc.Success) {
                            Reader.AddCurrentLineMatchGroupValue(
                                mc.Groups["bangou"],
                                Toukibo.KaisyaHoujinBangou.RawText);
                            foundFlg = true;
                        }
                    }
                    // Every non-rule line is stepped over, matched or not, so the loop always
                    // advances.
                    Reader.MoveNextLine();
                }
            }
            #endregion
        }
        #endregion
    }
}
