/*
 * Client message inspector that sets the HTTP User-Agent header of every outgoing request to the
 * value given at construction; replies are left as they are.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// 送信する要求の HTTP ヘッダに User-Agent を設定する。
    /// </summary>
    public class HttpUserAgentMessageInspector : IClientMessageInspector
    {
        private string m_userAgent;

        public HttpUserAgentMessageInspector(string userAgent)
        {
            m_userAgent = userAgent;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            HttpRequestMessageProperty prop;
            object o;
            // An HTTP request property already on the message is reused so its other headers
            // survive; otherwise a new one is added, which the HTTP transport reads when sending.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out o))
            {
                prop = (HttpRequestMessageProperty)o;
            }
            else
            {
                prop = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, prop);
            }
            prop.Headers["User-Agent"] = m_userAgent;
            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
