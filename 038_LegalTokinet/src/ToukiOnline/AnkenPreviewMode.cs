namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// プレビューモード列挙型
    /// </summary>
    public enum AnkenPreviewMode
    {
        /// <summary>
        /// Values decide which buttons the preview shows; Cancel appears in every mode.
        /// </summary>
        Creating = 0,   // 作成中(次へ・キャンセルボタン表示)
        ShoriJokyo = 1, // 処理状況画面用(編集・キャンセルボタン表示)
        Sonota = 2      // その他の画面アクセス用(キャンセルボタン表示)
    }
}
