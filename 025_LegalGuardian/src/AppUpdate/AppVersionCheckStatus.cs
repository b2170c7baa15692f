namespace Legal.Guardian.AppUpdate
{
    /// <summary>
    /// アプリケーションVersion更新の状態を表す
    /// </summary>
    public enum AppVersionCheckStatus
    {
        /// <summary>NoCheck</summary>
        NoCheck,

        /// <summary>新しいバージョンが存在</summary>
        NewerVersionExist,

        /// <summary>現行バージョンが最新版</summary>
        UpToDate,

        /// <summary>エラー発生</summary>
        Error = 10
    }
}
