/*
 * Collects the rows of one table-style item into a single TkbSyougyouBasicToukiboItem.
 * SyougyouRirekiTableParserBase.Parse calls the hooks line by line. This class buffers the current
 * row in _tkLine and the date column in _curHizuke, and moves each finished row into ToukiLines.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo {
    using System.Text.RegularExpressions;
    using Legal.ToukiJouhouService.DataModel;
    /// <summary>
    /// 商業法人登記簿のレコードタイプの基本情報のリスト形式
    /// </summary>
    internal class SyougyouRirekiTableBasicToukiboItemParser :
            SyougyouRirekiTableParserBase {
        private TkbSyougyouBasicToukiboItem _targetItem;
        private TkbSyougyouToukiLine _tkLine;
        /// <summary>
        /// Gathers date column text. Text that comes before a hizuke rule becomes Gennin; text left
        /// when the row closes becomes ToukiHizuke.
        /// </summary>
        private TJSCharText _curHizuke;
        public SyougyouRirekiTableBasicToukiboItemParser(
                    AnalyzerBase analyzer,
                    TkbSyougyouToukibo toukibo,
                    string itemName)
            : base(analyzer, toukibo, itemName) {
            // The item is added at construction, so it exists even when no rows follow.
            _targetItem = new TkbSyougyouBasicToukiboItem(itemName);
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
        /// <summary>
        /// Example: content "A" with date "X", then a hizuke rule, then content "B" with date "Y",
        /// then a touki rule gives Gennin "X" and ToukiHizuke "Y". _curHizuke is handed over as it
        /// is, so Gennin is null if no content line came first.
        /// </summary>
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
        /// Empty delimiter content is not added. The row is then closed through OnDelimItem, which
        /// in this class ends in OnFinish.
        /// </summary>
        protected override void OnDelimTouki(Group item, Group content) {
            TJSCharString tmp = Reader.CurrentLine.GetMatchGroupValue(content);
            if (tmp != null && !tmp.IsEmptyContent()) {
                if (_tkLine == null) {
                    _tkLine = new TkbSyougyouToukiLine();
                }
                Reader.AddCurrentLineMatchGroupValue(
                    content, _tkLine.Content);
            }
            this.OnDelimItem(item);
        }
        protected override void OnDelimItem(Group item) {
            this.OnFinish();
        }
        /// <summary>
        /// Stores nothing while _tkLine is null. Because touki and item rules also call this to
        /// close a row, it can run several times per item.
        /// </summary>
        protected override void OnFinish() {
            if (_tkLine != null) {
                if (_curHizuke != null) {
                    _tkLine.ToukiHizuke = _curHizuke;
                    _curHizuke = null;
                }
                _targetItem.ToukiLines.Add(_tkLine);
                _tkLine = null;
            }
        }
    }
}
