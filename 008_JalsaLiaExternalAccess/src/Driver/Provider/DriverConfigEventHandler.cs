namespace JalsaLia.ExternalAccess.Driver.Provider
{
    /// <summary>
    /// 設定プロバイダー用イベントハンドラデリゲートです。
    /// </summary>
    /// <param name="appId">AppId要求</param>
    public delegate void DriverConfigEventHandler(string appId);
}
