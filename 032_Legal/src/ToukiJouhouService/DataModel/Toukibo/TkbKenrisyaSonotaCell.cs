namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部（甲区、乙区）にある登記事項欄のセルです。
    /// </summary>
    public class TkbKenrisyaSonotaCell : TkbToukiItemCell
    {
        /// <summary>
        /// 登記事項欄の内容を解析して TkbKenribuToukiJikouItems クラスのインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        public TkbKenribuToukiJikouItems GetToukiJikouItems()
        {
            // Parses the raw text again on every call.
            return new TkbKenribuToukiJikouItems(RawText);
        }
    }
}
