/*
 * One row of the land and site-right display in the first entry of a sectional building title
 * section. It has cells for the land symbol, the location lot number, the land category and the
 * area.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の最初の事項の地番及び建物の敷地権の表示にあたる行です。
    /// </summary>
    public class TkbIttouShikichikenLine : TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// 敷地権のあるの地番の符号
        /// </summary>
        public TkbSingleLineToukiItemCell TochiFugou { get; set; }

        /// <summary>
        /// 敷地権のある土地に所在する地番
        /// </summary>
        public TkbSingleLineToukiItemCell SyozaiChiban { get; set; }

        /// <summary>
        /// 敷地権のある土地の地目
        /// </summary>
        public TkbSingleLineToukiItemCell Chimoku { get; set; }

        /// <summary>
        /// 敷地権のある土地の地積
        /// </summary>
        public TkbMensekiItemCell Chiseki { get; set; }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public TkbIttouShikichikenLine()
        {
            // Every cell starts empty, so parsers can append raw text to a cell without creating
            // it first.
            this.TochiFugou = new TkbSingleLineToukiItemCell();
            this.SyozaiChiban = new TkbSingleLineToukiItemCell();
            this.Chimoku = new TkbSingleLineToukiItemCell();
            this.Chiseki = new TkbMensekiItemCell();
        }
    }
}
