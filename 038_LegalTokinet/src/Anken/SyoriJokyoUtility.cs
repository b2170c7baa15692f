/*
 * Maps payment status codes to display text for the processing status screens.
 */
namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 処理状況の表示文字列
    /// </summary>
    public static class SyoriJokyoUtility
    {
        /// <summary>
        /// 納付状況（1：未納付（電子納付できる）、2：納付済（領収年月日あり））の表示文字列を返します。それ以外のコードはそのまま返します。
        /// </summary>
        public static string GetNofuJokyoString(int nofuJokyo)
        {
            switch (nofuJokyo)
            {
                case 1:
                    return "未納付";
                case 2:
                    return "納付済";
                default:
                    // Unknown codes are shown as their number; for example 3 becomes "3".
                    return nofuJokyo.ToString();
            }
        }
    }
}
