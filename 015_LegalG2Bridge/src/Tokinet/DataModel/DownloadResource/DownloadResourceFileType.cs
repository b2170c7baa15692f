namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    /// <summary>
    /// Download対象ファイル種別
    /// </summary>
    public enum DownloadResourceFileType
    {
        /// <summary>
        /// Download対象はzipファイル
        /// </summary>
        Zip = 0,

        /// <summary>
        /// Download対象は1ファイル
        /// </summary>
        File,
    }
}
