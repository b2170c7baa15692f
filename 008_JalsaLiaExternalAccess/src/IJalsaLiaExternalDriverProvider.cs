namespace JalsaLia.ExternalAccess
{
    /// <summary>外部アクセスドライバープロバイダーのインターフェース
    /// </summary>
    public interface IJalsaLiaExternalDriverProvider
    {
        /// <summary>指定したアクセスドライバを取得する</summary>
        /// <param name="appId">アプリ識別ID</param>
        /// <returns>指定アクセスドライバ。見つからない場合はnull</returns>
        IJalsaLiaAccessDriver GetDriver(string appId);

        /// <summary>要求元アプリケーションの利用者情報</summary>
        IJalsaLiaAppUserInfo Creator { get; }
    }
}
