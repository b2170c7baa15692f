/*
 * A single item of a rights-section entry column. GetValue splits its raw text into item name and
 * value afresh on each call.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の登記事項欄の一つの項目(空白で結ばれた）を表すクラスです。
    /// </summary>
    public class TkbKenribuToukiJikouItem : TkbToukiItemCell
    {
        /// <summary>
        /// 一番目の空白で結ばれた最初の文字列とそれ以外に分けて、登記事項欄の項目と登記事項値を含んだ TkbKenribuToukiJikouValueクラスのインスタンスを作成します。
        /// </summary>
        /// <returns></returns>
        public TkbKenribuToukiJikouValue GetValue()
        {
            return new TkbKenribuToukiJikouValue(RawText);
        }
    }
}
