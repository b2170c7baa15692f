/*
 * Holds the first entry of the one-building part of a sectional building's title section: the room
 * house numbers, the building name lines, the title lines and the site-right lines. The
 * constructor fills every property with an empty object, so readers can use them without null
 * checks. This holds unless a caller assigns null through the public setters.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の 1 棟の建物の表題部の最初の事項欄にある情報を含んだインスタンスを提供します。
    /// </summary>
    public class TkbIttouHyoudaibu
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public TkbIttouHyoudaibu()
        {
            this.SenyuububunKaokuBangou = new TJSCharText();
            this.IttouTatemonoMeisyou = new TkbValueRemarksLineCollection();
            this.IttouTatemonoToukiLines = new TkbTatemonoToukiLineCollection();
            this.IttouShikichikenLines = new TkbIttouShikichikenLineCollection();
        }

        /// <summary>
        /// 専有部分の建物の家屋番号の列
        /// </summary>
        public TJSCharText SenyuububunKaokuBangou { get; set; }

        /// <summary>
        /// 建物の名称
        /// </summary>
        public TkbValueRemarksLineCollection IttouTatemonoMeisyou { get; set; }

        /// <summary>
        /// 一棟の建物の表題部
        /// </summary>
        public TkbTatemonoToukiLineCollection IttouTatemonoToukiLines { get; set; }

        /// <summary>
        /// 地番及び建物の敷地権の表示
        /// </summary>
        public TkbIttouShikichikenLineCollection IttouShikichikenLines { get; set; }
    }
}
