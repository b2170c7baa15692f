using System;
using JalsaLia.ExternalAccess.Service;

namespace JalsaLia.ExternalAccess
{
    /// <summary>アプリケーションのアクセスドライバーのインターフェース
    /// </summary>
    public interface IJalsaLiaAccessDriver : IDisposable
    {
        /// <summary>ドライバー情報</summary>
        IJalsaLiaAccessDriverInfo DriverInfo { get; }

        /// <summary>サービスを取得</summary>
        /// <param name="serviceName">サービス名</param>
        /// <returns>サービス</returns>
        IJalsaLiaService GetService(string serviceName);
    }
}
