/*
 * A rank-number cell of the rights section. Parse builds a new TkbKenribuJunniBangouValue from the
 * raw text on each call.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部（甲区、乙区）にある順位番号の値を保持するためのクラスです。
    /// </summary>
    public class TkbKenribuJunniBangouCell : TkbToukiItemCell
    {
        /// <summary>
        /// 順位番号欄の値をパースしてTkbKenribuJunniBangouValueを作成します。
        /// </summary>
        /// <returns></returns>
        public TkbKenribuJunniBangouValue Parse()
        {
            return new TkbKenribuJunniBangouValue(RawText);
        }
    }
}
