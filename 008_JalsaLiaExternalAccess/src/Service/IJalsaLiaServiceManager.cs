namespace JalsaLia.ExternalAccess.Service
{
    /// <summary>アクセスドライバーのサービスを名前で提供するサービスマネージャのインターフェース
    /// </summary>
    public interface IJalsaLiaServiceManager
    {
        /// <summary>サービスを取得</summary>
        /// <param name="serviceName">サービス名</param>
        /// <returns>サービス。見つからない場合はnull</returns>
        IJalsaLiaService GetService(string serviceName);
    }
}
