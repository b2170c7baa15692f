/*
 * Rejects service requests whose HTTP User-Agent header differs from a configured value.
 * AfterReceiveRequest takes the HTTP request property of each incoming message and throws a
 * FaultException unless the header equals the expected string exactly. When no expected value is
 * set, every request passes, and nothing is done on the reply side.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Net;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// User-Agent を調べるMessageInspector
    /// </summary>
    public class HttpUserAgentCheckMessageInspector : IDispatchMessageInspector
    {
        private string m_userAgent;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userAgent">期待するUserAgentの値</param>
        public HttpUserAgentCheckMessageInspector(string userAgent)
        {
            m_userAgent = userAgent;
        }

        #region IDispatchMessageInspector メンバ

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // A null or empty expected value skips the whole check.
            if (!string.IsNullOrEmpty(m_userAgent))
            {
                // メッセージからプロパティ プロパティを取得
                // HTTPによっているので・・・。
                // SOAPに対してのヘッダは別途取得。
                bool acceptKey = false;
                object property;
                // A message without the HTTP request property leaves acceptKey false and is
                // rejected.
                if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                {
                    HttpRequestMessageProperty httpRequestMessage
                        = property as HttpRequestMessageProperty;

                    // 要求メッセージからUserAgentの値を取得する
                    string uaValue = httpRequestMessage.Headers[HttpRequestHeader.UserAgent];
                    // The comparison is ordinal and case-sensitive, so an expected "Agent/1.0"
                    // fails against a header of "agent/1.0". A missing header gives null, which
                    // never equals a non-empty expected value.
                    if (m_userAgent.Equals(uaValue))
                    {
                        acceptKey = true;
                    }
                }
                // Throwing here stops the request before the operation runs, and the caller
                // receives a fault.
                if (!acceptKey)
                {
                    // ユーザエージェントの値が正しくない場合はエラーにする
                    throw new System.ServiceModel.FaultException("ユーザエージェントの値が不正です");
                }
            }

            // 今回のInspectorでは、特にアプリケーション固有の情報は作成して渡さない
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        #endregion
    }
}
