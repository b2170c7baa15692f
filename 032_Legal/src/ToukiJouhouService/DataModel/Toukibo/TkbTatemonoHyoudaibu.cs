/*
 * General building title section holding house-number lines, building title lines and
 * annexed-building lines, each created empty by the constructor.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 建物（区分建物を含んだ抽象的な概念）の表題部のインスタンスを保持するクラスです。
    /// </summary>
    public class TkbTatemonoHyoudaibu : TkbHyoudaibu
    {
        public TkbTatemonoHyoudaibu()
        {
            this.KaokuBangouLines = new TkbValueRemarksLineCollection();
            this.TatemonoToukiLines = new TkbTatemonoToukiLineCollection();
            this.FuzokuTatemonoToukiLines = new TkbFuzokuTatemonoToukiLineCollection();
        }

        /// <summary>
        /// 家屋番号の行を保持する
        /// </summary>
        public TkbValueRemarksLineCollection KaokuBangouLines { get; set; }

        /// <summary>
        /// 建物の表題部を保持する
        /// </summary>
        public TkbTatemonoToukiLineCollection TatemonoToukiLines { get; set; }

        /// <summary>
        /// 附属建物の行を保持する
        /// </summary>
        public TkbFuzokuTatemonoToukiLineCollection FuzokuTatemonoToukiLines { get; set; }

        /// <summary>
        /// 家屋番号を表す文字列を返します。
        /// </summary>
        public string GetKaokuBangouPlainString()
        {
            // Takes the current house-number value, removes all whitespace and converts it to a
            // plain string. TkbKubunToukibo uses the result as the lot-or-house key.
            return this.KaokuBangouLines.GetCurrentValue().GetNoWhitespaceValue().ToPlainVarLenString();
        }
    }
}
