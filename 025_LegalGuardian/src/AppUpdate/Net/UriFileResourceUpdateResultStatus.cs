namespace Legal.Guardian.AppUpdate.Net
{
    /// <summary>
    /// URIファイル更新の結果通知用Enum
    /// </summary>
    public enum UriFileResourceUpdateResultStatus
    {
        /// <summary>Webのデータに更新が無かった</summary>
        NotChange,

        /// <summary>差し替え成功</summary>
        Replace,

        /// <summary>ユーザーキャンセル</summary>
        UserCancel
    }
}
