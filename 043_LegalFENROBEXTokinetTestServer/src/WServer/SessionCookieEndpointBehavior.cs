/*
 * Endpoint behavior whose only effect is to add a new SessionCookieMessageInspector to the
 * endpoint's dispatch runtime, so every request on that endpoint has its session cookie read, or a
 * new one issued, before the operation runs. The other hooks are empty.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// HTTPクッキーによるセッション管理用のMessageInspector を設定する EndpointBehavior
    /// </summary>
    public class SessionCookieEndpointBehavior : IEndpointBehavior
    {
        #region IEndpointBehavior メンバ

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // セッション管理用のSessionCookieMessageInspectorを作って追加する
            SessionCookieMessageInspector inspector = new SessionCookieMessageInspector();
            // One inspector serves the whole endpoint; the inspector keeps only static fields.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        #endregion
    }
}
