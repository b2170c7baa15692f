/*
 * Title section of a sectional building. It adds to the general building title section the
 * one-building part, the building name lines and the site-right rows. The constructor gives each
 * of these an empty object, so callers can append without null checks.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の情報を保持するクラスです。
    /// </summary>
    public class TkbKubunHyoudaibu : TkbTatemonoHyoudaibu
    {
        public TkbKubunHyoudaibu()
        {
            this.IttouHyoudaibu = new TkbIttouHyoudaibu();
            this.TatemonoMeisyou = new TkbValueRemarksLineCollection();
            this.ShikichikenLines = new TkbShikichikenLineCollection();
        }

        /// <summary>
        /// 一棟情報の建物の主情報を保持する
        /// </summary>
        public TkbIttouHyoudaibu IttouHyoudaibu { get; set; }

        /// <summary>
        /// 建物の名称を保持する
        /// </summary>
        public TkbValueRemarksLineCollection TatemonoMeisyou { get; set; }

        /// <summary>
        /// 敷地権情報を保持する
        /// </summary>
        public TkbShikichikenLineCollection ShikichikenLines { get; set; }
    }
}
