/*
 * Endpoint behaviour that also acts as its own client message inspector. ApplyClientBehavior
 * registers the instance with the client runtime; BeforeSendRequest then adds a new SecurityHeader
 * built from the stored credentials and the current UTC time to each request, and
 * AfterReceiveReply marks any WS-Security header in the reply as understood. SecurityHeader writes
 * the header XML by hand with fixed prefixes rather than using WCF's security channel.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// 要求ごとに WS-Security 1.0 の Security ヘッダ(Timestamp と UsernameToken、パスワードは平文)を付ける。
    /// 通信路の保護は HTTPS に任せる。応答の Security ヘッダは処理済みとして受け取る。
    /// </summary>
    public class UserNameTokenEndpointBehavior : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>
        /// TokinetSession also compares fault namespaces against this value to recognise
        /// authentication failures, so both uses depend on it.
        /// </summary>
        internal const string WSSE_NS = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        internal const string WSU_NS = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        const string PASSWORD_TEXT = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

        private string _userName;
        private string _password;

        public UserNameTokenEndpointBehavior(string userName, string password)
        {
            _userName = userName;
            _password = password;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Registering this instance means every request through the endpoint gets its header
            // from the same stored credentials.
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // A new header per request keeps the timestamp current, so a client reused over many
            // minutes does not send an expired one.
            request.Headers.Add(new SecurityHeader(_userName, _password, DateTime.UtcNow));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply == null) return;
            foreach (MessageHeaderInfo h in reply.Headers)
            {
                // A reply Security header marked mustUnderstand would otherwise make WCF reject
                // the reply, since nothing else on the client processes it.
                if (h.Name == "Security" && h.Namespace == WSSE_NS)
                {
                    reply.Headers.UnderstoodHeaders.Add(h);
                }
            }
        }

        private class SecurityHeader : MessageHeader
        {
            private string _user;
            private string _password;
            private DateTime _created;

            public SecurityHeader(string user, string password, DateTime created)
            {
                _user = user;
                _password = password;
                _created = created;
            }

            public override string Name { get { return "Security"; } }
            public override string Namespace { get { return WSSE_NS; } }
            /// <summary>
            /// MustUnderstand is true, so the server is told to refuse the message if it cannot
            /// process this header.
            /// </summary>
            public override bool MustUnderstand { get { return true; } }

            protected override void OnWriteStartHeader(XmlDictionaryWriter writer, MessageVersion messageVersion)
            {
                // Fixed prefixes o and u, with u declared on the Security element so the Timestamp
                // and Id attributes below can use it; WriteHeaderAttributes then adds the SOAP
                // header attributes such as mustUnderstand.
                writer.WriteStartElement("o", this.Name, this.Namespace);
                writer.WriteXmlnsAttribute("u", WSU_NS);
                WriteHeaderAttributes(writer, messageVersion);
            }

            protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
            {
                writer.WriteStartElement("u", "Timestamp", WSU_NS);
                writer.WriteAttributeString("u", "Id", WSU_NS, "_0");
                // Times are UTC with milliseconds and a Z suffix, and the expiry is five minutes
                // after creation, e.g. created 10:00:00.000Z expires 10:05:00.000Z.
                writer.WriteElementString("u", "Created", WSU_NS, XmlConvert.ToString(_created, "yyyy-MM-ddTHH:mm:ss.fffZ"));
                writer.WriteElementString("u", "Expires", WSU_NS, XmlConvert.ToString(_created.AddMinutes(5), "yyyy-MM-ddTHH:mm:ss.fffZ"));
                writer.WriteEndElement();

                writer.WriteStartElement("o", "UsernameToken", WSSE_NS);
                // A new GUID per header gives each token a distinct Id.
                writer.WriteAttributeString("u", "Id", WSU_NS, "uuid-" + Guid.NewGuid().ToString() + "-1");
                writer.WriteElementString("o", "Username", WSSE_NS, _user);
                writer.WriteStartElement("o", "Password", WSSE_NS);
                // The Type attribute is written without a namespace and names the plain-text
                // password type, so the server reads the password as written.
                writer.WriteAttributeString("Type", PASSWORD_TEXT);
                writer.WriteString(_password);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
