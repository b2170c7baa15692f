namespace Legal.Guardian.AppUpdate.Net
{
    /// <summary>
    /// URIファイル更新の状態
    /// </summary>
    public enum UriFileResourceUpdateStatus
    {
        /// <summary>接続中</summary>
        Connected,

        /// <summary>ファイルダウンロード中</summary>
        Downloading,

        /// <summary>完了（成功／Not change／エラー（エラーは例外でなく、返り値で返す））</summary>
        Finished
    }
}
