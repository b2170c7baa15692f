namespace JalsaLia.QUABEVIK.Box
{
    /// <summary>
    /// 登記情報事務所ボックス種別のユーティリティクラス
    /// </summary>
    public static class BoxCategoryUtil
    {
        /// <summary>
        /// 指定されたBoxCategoryをニーモニック文字列に変換します。
        /// </summary>
        /// <param name="category">変換元BoxCategory</param>
        /// <returns>変換後文字列</returns>
        public static string ToMnemonic(BoxCategory category)
        {
            // Only the first character of the enum member name is kept, so two members starting
            // with the same letter would yield the same mnemonic.
            return category.ToString().Substring(0, 1);
        }
    }
}
