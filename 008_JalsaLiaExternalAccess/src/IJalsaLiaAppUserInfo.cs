namespace JalsaLia.ExternalAccess
{
    /// <summary>JalsaLiaアプリケーション利用者情報のインターフェース
    /// </summary>
    public interface IJalsaLiaAppUserInfo
    {
        /// <summary>アプリケーション情報</summary>
        string AppId { get; }

        /// <summary>利用者情報</summary>
        string UserId { get; }

        /// <summary>利用者表示名</summary>
        string UserName { get; }
    }
}
