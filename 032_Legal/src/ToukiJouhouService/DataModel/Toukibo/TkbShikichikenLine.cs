/*
 * A site-right row in the second and later entries of a sectional building title section. It holds
 * land symbol, kind and ratio cells, all created empty, plus the inherited cause-and-date text.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の 2 番目以下の事項の敷地権の表示の行にあたる行です。
    /// </summary>
    public class TkbShikichikenLine : TkbHyoudaiToukiLineBase
    {
        /// <summary>
        /// 敷地権のある土地の地番
        /// </summary>
        public TkbSingleLineToukiItemCell TochiFugou { get; set; }

        /// <summary>
        /// 敷地権の種類
        /// </summary>
        public TkbSingleLineToukiItemCell Syurui { get; set; }

        /// <summary>
        /// 敷地権の割合
        /// </summary>
        public TkbSingleLineToukiItemCell Wariai { get; set; }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public TkbShikichikenLine()
        {
            this.TochiFugou = new TkbSingleLineToukiItemCell();
            this.Syurui = new TkbSingleLineToukiItemCell();
            this.Wariai = new TkbSingleLineToukiItemCell();
        }

        /// <summary>
        /// 表題部の原因及びその日付の欄にある情報を保持する TkbShikichikenGennin クラスのインスタンスを取得します。
        /// </summary>
        public TkbShikichikenGennin GetShikichikenGennin()
        {
            // Builds a new TkbShikichikenGennin from GenninHizuke on each call, so it reflects
            // that text as it is at the moment of the call.
            return new TkbShikichikenGennin(this.GenninHizuke);
        }
    }
}
