namespace JalsaLia.ExternalAccess.Service
{
    /// <summary>アクセスドライバーのサービスのインターフェース
    /// </summary>
    public interface IJalsaLiaService
    {
        /// <summary>サービス名称を取得する</summary>
        string ServiceName { get; }
    }
}
