namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// 処理状況の表示文字列
    /// </summary>
    public static class SyoriJokyoUtility
    {
        /// <summary>
        /// 納付状況（0：未納付、1：納付済）の表示文字列を返します。それ以外のコードはそのまま返します。
        /// </summary>
        public static string GetNofuJokyoString(int nofuJokyo)
        {
            switch (nofuJokyo)
            {
                case 0:
                    return "未納付";
                case 1:
                    return "納付済";
                default:
                    return nofuJokyo.ToString();
            }
        }
    }
}
