/*
 * A reception cell of the rights section. Parse returns a new TkbKenribuUketsukeValue built from
 * the raw text each time.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部（甲区、乙区）にある受付日と受付番号を読み取るセルのクラスです。
    /// </summary>
    public class TkbKenribuUketsukeCell : TkbToukiItemCell
    {
        /// <summary>
        /// 受付日と受付番号を保持するためのインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        public TkbKenribuUketsukeValue Parse()
        {
            return new TkbKenribuUketsukeValue(this.RawText);
        }
    }
}
