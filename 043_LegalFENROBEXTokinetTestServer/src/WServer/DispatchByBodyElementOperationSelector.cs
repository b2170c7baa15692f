/*
 * Replaces the service's operation selection so that a SOAP request is routed by the qualified
 * name of the first element in its body, not by its action header. When the attribute is applied
 * to a contract, ApplyDispatchBehavior maps each operation's request wrapper name and namespace to
 * the operation name and installs the selector with that map. For each request, SelectOperation
 * reads the body element name, rebuilds the message so the dispatcher can still read the body, and
 * looks the name up.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    class DispatchByBodyElementOperationSelector : IDispatchOperationSelector
    {
        /// <summary>
        /// Keys are wrapper element names with namespaces taken from each operation's first
        /// message, and values are operation names; the map is filled once per endpoint and only
        /// read afterwards.
        /// </summary>
        Dictionary<XmlQualifiedName, string> dispatchDictionary;

        public DispatchByBodyElementOperationSelector(Dictionary<XmlQualifiedName, string> dispatchDictionary)
        {
            this.dispatchDictionary = dispatchDictionary;
        }

        Message CreateMessageCopy(Message message, XmlDictionaryReader body)
        {
            // A message body can be read only once, and SelectOperation has already opened it, so
            // a new message is built around that same reader, which is still positioned at the
            // body element.
            Message bodyMessage = Message.CreateMessage(message.Version,
                                                    message.Headers.Action,
                                                    body);
            // Carries the header at index 0 and the whole properties collection over to the new
            // message.
            bodyMessage.Headers.CopyHeaderFrom(message, 0);
            bodyMessage.Properties.CopyProperties(message.Properties);
            return bodyMessage;
        }

        /// <summary>
        /// リクエストメッセージからSOAPBody要素を取り出し、
        /// その名前を元に処理するオペレーションを選択する。
        /// </summary>
        /// <param name="message">リクエストされたメッセージ</param>
        /// <returns>処理すべきオペレーションの名前。Noneの場合はnull</returns>
        public string SelectOperation(ref Message message)
        {
            // The reader starts at the first child of the body, so LocalName and NamespaceURI name
            // the request wrapper, for example a getCharacterInfosByYomi element in the service
            // namespace.
            XmlDictionaryReader bodyReader = message.GetReaderAtBodyContents();
            XmlQualifiedName bodyQname = new XmlQualifiedName(bodyReader.LocalName, bodyReader.NamespaceURI);
            // The caller's message is swapped through the ref parameter, because the original can
            // no longer be read after its body reader was taken.
            message = CreateMessageCopy(message, bodyReader);
            if (dispatchDictionary.ContainsKey(bodyQname))
            {
                return dispatchDictionary[bodyQname];
            }
            // A body element with no entry in the map yields null.
            return null;
        }
    }

    /// <summary>
    /// Applies to a service class or contract interface; only the dispatch side is changed, and the
    /// other hooks do nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    sealed class DispatchByBodyBehaviorAttribute : Attribute, IContractBehavior
    {
        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            // OperationSelectorをSOAPBody要素名によりディスパッチする物に変更する
            // SOAPBody要素の名前と、処理クラスの名前をもったディクショナリを作る。
            Dictionary<XmlQualifiedName, string> dispatchDictionary = new Dictionary<XmlQualifiedName, string>();
            foreach (OperationDescription description in contractDescription.Operations)
            {
                // Messages[0] is the operation's input message, whose wrapper element is what
                // SelectOperation sees at the start of the body. If two operations share a wrapper
                // name and namespace, Dictionary.Add throws.
                XmlQualifiedName bodyXmlQname = new XmlQualifiedName(description.Messages[0].Body.WrapperName, description.Messages[0].Body.WrapperNamespace);
                dispatchDictionary.Add(bodyXmlQname, description.Name);
            }
            dispatchRuntime.OperationSelector = new DispatchByBodyElementOperationSelector(dispatchDictionary);
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }
    }
}
