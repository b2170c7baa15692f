/*
 * Routes a DoCmd command to another application's service: the provider comes from
 * ExternalDriverProviderManager, the driver from the provider by appId, and the service from the
 * driver by name, which is then cast to IJalsaLiaDoCmdService. Each step that finds nothing
 * returns a NotFound or NotSupport response, and any exception becomes an Error response, so
 * failures reach the caller as responses rather than throws. The router holds no state and is
 * shared through Instance.
 */
using System;
using JalsaLia.ExternalAccess.Driver;
using JalsaLia.ExternalAccess.Service.DoCmd;

namespace JalsaLia.ExternalAccess.Router
{
    /// <summary>
    /// DoCmdコマンドを、アプリケーションIDとサービス名が示す他アプリケーションのDoCmdサービスへ届けるルーターです。
    /// ドライバーは ExternalDriverProviderManager に登録されたプロバイダーから取得します。
    /// </summary>
    public class DoCmdRouter
    {
        private static readonly DoCmdRouter _instance = new DoCmdRouter();

        /// <summary>共有インスタンス</summary>
        public static DoCmdRouter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// コマンドを送信先アプリケーションのサービスで実行する。
        /// リクエストの X-From-AppUser には、プロバイダーの要求元利用者情報（Creator）を設定する。
        /// </summary>
        /// <param name="appId">送信先アプリケーションID</param>
        /// <param name="serviceName">送信先サービス名</param>
        /// <param name="command">コマンド名</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">要求入力情報（null可）</param>
        /// <returns>送信先サービスの応答。送信先が見つからない場合は NotFound、DoCmdを受け付けないサービスは NotSupport、例外は Error の応答</returns>
        public IJalsaLiaDoCmdResponse DoCmdResuest(
            string appId,
            string serviceName,
            string command,
            IJalsaLiaDoCmdParameter parameter,
            IJalsaLiaDoCmdRequest request)
        {
            try
            {
                var provider = ExternalDriverProviderManager.Provider;
                if (provider == null)
                {
                    return new DoCmdResponse(ResponseStatus.NotFound);
                }

                var driver = provider.GetDriver(appId);
                if (driver == null)
                {
                    return new DoCmdResponse(ResponseStatus.NotFound);
                }

                // A service that exists but does not implement IJalsaLiaDoCmdService gives the
                // same NotSupport response as a missing one.
                var service = driver.GetService(serviceName) as IJalsaLiaDoCmdService;
                if (service == null)
                {
                    return new DoCmdResponseNotSupport("サービス（" + serviceName + "）はサポートされていません。");
                }

                if (request == null)
                {
                    // An empty request is made so that the requesting user can still be set on it.
                    request = new DoCmdRequest();
                }
                if (provider.Creator != null)
                {
                    // The Creator is set on a caller-supplied request as well as on a new one.
                    request.SetRequestUser(provider.Creator);
                }

                return service.DoCmd(command, parameter, request);
            }
            catch (Exception ex)
            {
                // This also catches exceptions thrown by driver loading and by the target
                // service's DoCmd.
                return new DoCmdResponseError(ex);
            }
        }
    }
}
