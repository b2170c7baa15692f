/*
 * Buffers rows the same way as the basic item parser, but groups the finished rows. Each touki
 * rule closes a row into _subItem, and each item rule, or the end of parsing, closes _subItem into
 * the TkbSyougyouCollectionToukiboItem. One item therefore holds several sub-items, each with one
 * or more rows.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
    using System.Text.RegularExpressions;
    using Legal.ToukiJouhouService.DataModel;
    /// <summary>
    /// 商業登記簿に複数のレコードが登録する項目の解析クラス
    /// </summary>
    internal class SyougyouRirekiTableCollectionItemParser :
            SyougyouRirekiTableParserBase {
        private TkbSyougyouCollectionToukiboItem _targetItem;
        /// <summary>
        /// Created when the first row closes and reset after being added, so an item rule with no
        /// closed rows adds nothing.
        /// </summary>
        private TkbSyougyouToukiboSubItem _subItem;
        private TkbSyougyouToukiLine _tkLine;
        private TJSCharText _curHizuke;
        public SyougyouRirekiTableCollectionItemParser(
                    AnalyzerBase analyzer,
                    TkbSyougyouToukibo toukibo,
                    string itemName)
            : base(analyzer, toukibo, itemName) {
            _targetItem = new TkbSyougyouCollectionToukiboItem(itemName);
            toukibo.ToukiboItems.AddItem(_targetItem);
        }
        protected override void OnMatchContent(Group item,
                    Group content, Group gennin) {
            if (_tkLine == null) {
                _tkLine = new TkbSyougyouToukiLine();
            }
            if (_curHizuke == null) {
                _curHizuke = new TJSCharText();
            }
            Reader.AddCurrentLineMatchGroupValue(
                content, _tkLine.Content);
            Reader.AddCurrentLineMatchGroupValue(
                gennin, _curHizuke);
        }
        protected override void OnDelimHizue(Group item, Group content) {
            if (_tkLine == null) {
                _tkLine = new TkbSyougyouToukiLine();
            }
            Reader.AddCurrentLineMatchGroupValue(
                content, _tkLine.Content);
            _tkLine.Gennin = _curHizuke;
            _curHizuke = null;
        }
        /// <summary>
        /// Does nothing when no row is buffered, so the content of a touki rule that would start a
        /// row is dropped. Leftover date text becomes ToukiHizuke before the row is stored.
        /// </summary>
        protected override void OnDelimTouki(Group item, Group content) {
            if (_tkLine != null) {
                if (_curHizuke != null) {
                    _tkLine.ToukiHizuke = _curHizuke;
                    _curHizuke = null;
                }
                // content is null when OnDelimItem calls this to flush a pending row.
                if (content != null) {
                    TJSCharString tmp = Reader.CurrentLine.GetMatchGroupValue(content);
                    if (tmp != null && !tmp.IsEmptyContent()) {
                        Reader.AddCurrentLineMatchGroupValue(
                            content, _tkLine.Content);
                    }
                }
                if (_subItem == null) {
                    _subItem = new TkbSyougyouToukiboSubItem();
                }
                _subItem.ToukiLines.Add(_tkLine);
                _tkLine = null;
            }
        }
        /// <summary>
        /// The pending row is flushed into _subItem first, so it is included in the sub-item added
        /// next.
        /// </summary>
        protected override void OnDelimItem(Group item) {
            if (_tkLine != null) {
                this.OnDelimTouki(item, null);
            }
            if (_subItem != null) {
                _targetItem.SubItems.Add(_subItem);
                _subItem = null;
            }
        }
        /// <summary>
        /// End of parsing is handled as one last item rule, so a trailing row and sub-item are not
        /// lost.
        /// </summary>
        protected override void OnFinish() {
            this.OnDelimItem(null);
        }
    }
}
