/*
 * Endpoint behavior that adds a User-Agent check to the service side of an endpoint. It keeps the
 * expected value given to its constructor, and when the dispatcher is built it adds one
 * HttpUserAgentCheckMessageInspector holding that value. The client and binding hooks do nothing.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// エンドポイント単位で指定したユーザーエージェントをチェックするEndpointBehavior
    /// </summary>
    public class HttpUserAgentCheckEndpointBehavior : IEndpointBehavior
    {
        private string m_userAgent;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userAgent">期待するユーザエージェントの値</param>
        public HttpUserAgentCheckEndpointBehavior(string userAgent)
        {
            // Passed unchanged to the inspector, where a null or empty value turns the check off.
            m_userAgent = userAgent;
        }

        #region IEndpointBehavior メンバ

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // UserAgentの値を指定したUserAgentCheckMessageInspectorを作って動的に生成してみる
            HttpUserAgentCheckMessageInspector inspector = new HttpUserAgentCheckMessageInspector(m_userAgent);
            // The inspector then sees every request received on this endpoint before the service
            // operation runs.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        #endregion
    }
}
