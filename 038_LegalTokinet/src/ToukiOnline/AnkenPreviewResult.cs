namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 作業ダイアログ返却値列挙
    /// </summary>
    public enum AnkenPreviewResult
    {
        /// <summary>
        /// Each value maps to the dialog button that closed it.
        /// </summary>
        Closed,         // ダイアログボタン「キャンセル」
        Next,           // ダイアログボタン「次へ」
        Edit            // ダイアログボタン「編集」
    }
}
