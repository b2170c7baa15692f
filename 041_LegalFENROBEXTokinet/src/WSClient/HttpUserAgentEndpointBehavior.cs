/*
 * WCF endpoint behavior whose only active hook, ApplyClientBehavior, registers an
 * HttpUserAgentMessageInspector built from the constructor's string. The other IEndpointBehavior
 * members are empty, so it adds nothing to binding parameters or to the service side.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// add User-Agent header in HTTP header
    /// </summary>
    public class HttpUserAgentEndpointBehavior : IEndpointBehavior
    {
        private string m_userAgent;

        public HttpUserAgentEndpointBehavior(string userAgent)
        {
            m_userAgent = userAgent;
        }

        // IEndpointBehavior メンバ

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime gets its own inspector, and all of them share the same string.
            HttpUserAgentMessageInspector inspector = new HttpUserAgentMessageInspector(m_userAgent);
            clientRuntime.MessageInspectors.Add(inspector);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
