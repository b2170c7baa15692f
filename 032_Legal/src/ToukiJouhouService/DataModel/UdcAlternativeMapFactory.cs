/*
 * Returns one of two shared replacement maps from GetDefault, chosen by a process-wide switch that
 * SetUseFA sets.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary> ITJSUdcAlternativeMap のインスタンスを取得するファクトリ。 </summary>
    public static class UdcAlternativeMapFactory
    {
        /// <summary>
        /// Starts true, so GetDefault returns the FA map until SetUseFA(false) is called; maps
        /// already returned are unaffected.
        /// </summary>
        private static bool _bUseFA = true;

        /// <summary> デフォルトのコンバータを使用する場合に、法務省ＩＰ補完チャートを使用するかどうか。 </summary>
        public static void SetUseFA(bool useFA)
        {
            _bUseFA = useFA;
        }

        public static ITJSUdcAlternativeMap GetDefault()
        {
            if (_bUseFA)
            {
                return FASyozaiUdcAlternativeMap.Instance;
            }
            else
            {
                return BuiltinTJSUdcAlternativeMap.Instance;
            }
        }
    } 
}
