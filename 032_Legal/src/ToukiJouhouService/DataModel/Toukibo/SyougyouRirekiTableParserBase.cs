/*
 * Runs the shared line loop for table-style items. Each line is tested against content and rule
 * patterns, and the matching hook is called. Derived classes keep all the state; the hooks here do
 * nothing.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
    using System.Text.RegularExpressions;
    using Legal.ToukiJouhouService.DataModel;
    /// <summary>
    /// 商業登記簿の履歴行表形式の行を解析する基底クラス
    /// </summary>
    internal class SyougyouRirekiTableParserBase : TkbRegionParser {
        /// <summary>
        /// Matches three columns, item, content and date text, closed by ┃.
        /// </summary>
        private const string content_ptn_1 =
                @"┃(?<item>[^│]+)│(?<content>[^│]+)│(?<gennin>.+)┃";
        /// <summary>
        /// Matches two columns, where the date text is the last 13 characters before the closing ┃,
        /// preceded by a full-width space. It is tried only if content_ptn_1 fails.
        /// </summary>
        private const string content_ptn_2 =
                @"┃(?<item>[^│]+)│(?<content>.+)　(?<gennin>.{13})┃";
        /// <summary>
        /// Matches a row whose third column is a rule of full-width dashes ending in ┨. The content
        /// patterns need a closing ┃ after the columns, which rule rows ending in ┨ lack.
        /// </summary>
        private const string delim_ptn_hizuke =
                @"┃(?<item>[^│]+)│(?<content>.+)├－+┨";
        /// <summary>
        /// Matches a touki rule starting with ├; delim_ptn_touki_2 covers the same rule starting
        /// with ┌.
        /// </summary>
        private const string delim_ptn_touki_1 =
                @"┃(?<item>[^│]+)│(?<content>.+)├─+┨";
        private const string delim_ptn_touki_2 =
                @"┃(?<item>[^│]+)│(?<content>.+)┌─+┨";
        /// <summary>
        /// Matches an item rule: the item column followed by a ─ rule across the rest of the row,
        /// with no content column.
        /// </summary>
        private const string delim_ptn_item =
                @"┃(?<item>[^│]+)├─+.*─┨";
        public SyougyouRirekiTableParserBase(AnalyzerBase analyzer,
                TkbSyougyouToukibo toukibo, string itemName)
            : base(analyzer) {
            this.Toukibo = toukibo;
            this.ItemName = itemName;
        }
        /// <summary>
        /// 商業法人登記簿
        /// </summary>
        protected TkbSyougyouToukibo Toukibo { get; set; }
        /// <summary>
        /// 解析を行う項目名
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 解析を開始する
        /// </summary>
        public override void Parse() {
            // Starts on the current line, which the analyzer chose because its item column named
            // this item.
            bool isFirstMatchFlag = true;
            while (isFirstMatchFlag) {
                isFirstMatchFlag = true;
                // The content patterns are tried before the rules, and the hizuke rule before the
                // touki rules; each line calls exactly one hook.
                Match mc = Reader.CurrentLine.RegexMatch(content_ptn_1);
                if (!mc.Success) {
                    mc = Reader.CurrentLine.RegexMatch(content_ptn_2);
                }
                if (mc.Success) {
                    this.OnMatchContent(
                        mc.Groups["item"], mc.Groups["content"],
                        mc.Groups["gennin"]);
                } else {
                    mc = Reader.CurrentLine.RegexMatch(
                        delim_ptn_hizuke);
                    if (mc.Success) {
                        this.OnDelimHizue(
                            mc.Groups["item"], mc.Groups["content"]);
                    } else {
                        mc = Reader.CurrentLine.RegexMatch(
                            delim_ptn_touki_1);
                        if (!mc.Success) {
                            mc = Reader.CurrentLine.RegexMatch(
                                delim_ptn_touki_2);
                        }
                        if (mc.Success) {
                            this.OnDelimTouki(
                            mc.Groups["item"], mc.Groups["content"]);
                        } else {
                            mc = Reader.CurrentLine.RegexMatch(
                                delim_ptn_item);
                            if (mc.Success) {
                                this.OnDelimItem(mc.Groups["item"]);
                            } else {
                                // A line that fits no pattern ends the loop without being
                                // consumed, so the analyzer sees it next.
                                isFirstMatchFlag = false;
                            }
                        }
                    }
                }
                // After a handled line the reader steps forward; when HasMoreLines reports no more
                // lines, the loop ends.
                if (isFirstMatchFlag) {
                    if (Reader.HasMoreLines()) {
                        Reader.MoveNextLine();
                    } else {
                        isFirstMatchFlag = false;
                    }
                }
            }
            // Runs exactly once per Parse, after the loop, whatever ended it, so derived classes
            // can store a pending row.
            this.OnFinish();
        }
        /// <summary>
        /// 内容に合致した場合に呼び出される
        /// </summary>
        /// <param name="item">項目</param>
        /// <param name="content">内容</param>
        /// <param name="gennin">原因及び日付</param>
        protected virtual void OnMatchContent(Group item,
                    Group content, Group gennin) {
        }
        /// <summary>
        /// 先日付始まり内容表示〜の下線
        /// </summary>
        /// <param name="item">項目名</param>
        /// <param name="content">内容</param>
        protected virtual void OnDelimHizue(Group item,
                    Group content) {
        }
        /// <summary>
        /// 原因及い日付〜登記の下線
        /// </summary>
        /// <param name="item">項目名</param>
        /// <param name="content">内容</param>
        protected virtual void OnDelimTouki(Group item,
                    Group content) {
        }
        /// <summary>
        /// 項目開始線
        /// </summary>
        /// <param name="item">項目名</param>
        protected virtual void OnDelimItem(Group item) {
        }
        /// <summary>
        /// 解析終了
        /// </summary>
        protected virtual void OnFinish() {
        }
    }
}
