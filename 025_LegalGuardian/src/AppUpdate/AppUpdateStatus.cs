namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// AppUpdateの状態
    /// </summary>
    public enum AppUpdateStatus
    {
        /// <summary>更新無し</summary>
        NoUpdate,

        /// <summary>更新処理が完了しました</summary>
        UpdateCompleted,

        /// <summary>エラー発生</summary>
        Error = 10
    }
}
