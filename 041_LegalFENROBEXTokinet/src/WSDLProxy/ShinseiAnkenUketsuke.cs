namespace Legal.FENROBEX.Tokinet.WSDLProxy {

    /// <summary>申請案件受付サービス (ws/application)</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", ConfigurationName="Legal.FENROBEX.Tokinet.WSDLProxy.ShinseiAnkenUketsuke")]
    public interface ShinseiAnkenUketsuke {
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        submitShinseiAnkenResponse submitShinseiAnken(submitShinseiAnkenRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        submitRenkenShinseiAnkenResponse submitRenkenShinseiAnken(submitRenkenShinseiAnkenRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        respondToRenkenIshiKakuninResponse respondToRenkenIshiKakunin(respondToRenkenIshiKakuninRequest request);

    }
    /// <summary>申請案件送信の結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class shinseiAnkenSubmitResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int status;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shinseiBango", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("saishuKoshinNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime saishuKoshinNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saishuKoshinNichijiSpecified;
    }
    /// <summary>連件申請案件送信の結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class renkenShinseiAnkenSubmitResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int status;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shinseiBangos", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] shinseiBangos;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("saishuKoshinNichijis", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public System.Nullable<System.DateTime>[] saishuKoshinNichijis;
    }
    /// <summary>申請案件送信の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "submitShinseiAnken", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class submitShinseiAnkenRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] data;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tokishoCode;

        public submitShinseiAnkenRequest() {
        }

        public submitShinseiAnkenRequest(byte[] data, string tokishoCode) {
            this.data = data;
            this.tokishoCode = tokishoCode;
        }
    }
    /// <summary>申請案件送信の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "submitShinseiAnkenResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class submitShinseiAnkenResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public shinseiAnkenSubmitResponse @return;

        public submitShinseiAnkenResponse() {
        }

        public submitShinseiAnkenResponse(shinseiAnkenSubmitResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>連件申請案件送信の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "submitRenkenShinseiAnken", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class submitRenkenShinseiAnkenRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] data;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tokishoCode;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int seq;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int total;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int dojuniBango;

        public submitRenkenShinseiAnkenRequest() {
        }

        public submitRenkenShinseiAnkenRequest(byte[] data, string tokishoCode, int seq, int total, int dojuniBango) {
            this.data = data;
            this.tokishoCode = tokishoCode;
            this.seq = seq;
            this.total = total;
            this.dojuniBango = dojuniBango;
        }
    }
    /// <summary>連件申請案件送信の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "submitRenkenShinseiAnkenResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class submitRenkenShinseiAnkenResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public renkenShinseiAnkenSubmitResponse @return;

        public submitRenkenShinseiAnkenResponse() {
        }

        public submitRenkenShinseiAnkenResponse(renkenShinseiAnkenSubmitResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>連件意思確認への回答の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "respondToRenkenIshiKakunin", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class respondToRenkenIshiKakuninRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string renkenBango;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool decision;

        public respondToRenkenIshiKakuninRequest() {
        }

        public respondToRenkenIshiKakuninRequest(string renkenBango, bool decision) {
            this.renkenBango = renkenBango;
            this.decision = decision;
        }
    }
    /// <summary>連件意思確認への回答の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "respondToRenkenIshiKakuninResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class respondToRenkenIshiKakuninResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;

        public respondToRenkenIshiKakuninResponse() {
        }

        public respondToRenkenIshiKakuninResponse(bool @return) {
            this.@return = @return;
        }
    }
    /// <summary>ShinseiAnkenUketsuke の WCF クライアント</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class ShinseiAnkenUketsukeClient : System.ServiceModel.ClientBase<ShinseiAnkenUketsuke>, ShinseiAnkenUketsuke {

        public ShinseiAnkenUketsukeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public submitShinseiAnkenResponse submitShinseiAnken(submitShinseiAnkenRequest request) {
            return base.Channel.submitShinseiAnken(request);
        }

        public submitRenkenShinseiAnkenResponse submitRenkenShinseiAnken(submitRenkenShinseiAnkenRequest request) {
            return base.Channel.submitRenkenShinseiAnken(request);
        }

        public respondToRenkenIshiKakuninResponse respondToRenkenIshiKakunin(respondToRenkenIshiKakuninRequest request) {
            return base.Channel.respondToRenkenIshiKakunin(request);
        }
    }
}
