/*
 * Turns a WCF CommunicationException into one of the Tokinet exceptions, each built with
 * requestUserID and the original exception as its inner exception. The two helpers dig out the
 * inner WebException and its HTTP response. A 503 status takes precedence over a
 * MessageSecurityException (which becomes an auth error), and every other case becomes a
 * communication error.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;


namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// サーバ戻り値のレスポンスを解析し、適切な例外を発行するFactory。
    /// </summary>
    static class TokinetWSExceptionFactory
    {
        /// <summary>
        /// 通信関係で障害が発生する際の例外を処理する。
        /// </summary>
        public static bool HandleCommunicationException(CommunicationException ex, string requestUserID)
        {
            // Any non-null ex ends in a throw, so the method returns false only for a null ex.
            if (ex != null)
            {
                // HTTPステータスチェック
                HttpWebResponse res = GetHttpWebResponse(ex);
                // Checked first, so a 503 response is reported as unavailable even when ex is also
                // a MessageSecurityException.
                if (res != null && res.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    throw new TokinetWSServiceUnavailableException("サービスを利用できません。利用可能時間帯以外の可能性があります。", requestUserID, ex);
                }
                else if (ex is MessageSecurityException)
                {
                    // 認証エラー
                    var sb = new System.Text.StringBuilder();
                    sb.AppendFormat("ユーザ({0})の認証に失敗しました。ユーザ名かパスワードが誤っている可能性があります。",
                        requestUserID);
                    throw new TokinetWSAuthException(sb.ToString(), requestUserID, ex);
                }
                else
                {
                    // 通信関係エラー
                    throw new TokinetWSServiceUnavailableException("通信エラーが発生しました。サーバーが見つからないか、利用可能時間帯以外の可能性があります。", requestUserID, ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Yields null when there is no inner exception or it is not a WebException.
        /// </summary>
        internal static WebException GetWebException(CommunicationException ex)
        {
            if (ex != null && ex.InnerException != null)
            {
                return ex.InnerException as WebException;
            }
            return null;

        }

        /// <summary>
        /// Yields null when there is no WebException, it has no response, or that response is not
        /// HTTP.
        /// </summary>
        internal static HttpWebResponse GetHttpWebResponse(CommunicationException ex)
        {
            WebException webex = GetWebException(ex);
            if (webex != null)
            {
                if (webex.Response != null)
                {
                    return webex.Response as HttpWebResponse;
                }
            }
            return null;
        }
    }
}
