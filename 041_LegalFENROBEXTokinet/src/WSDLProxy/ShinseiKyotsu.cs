namespace Legal.FENROBEX.Tokinet.WSDLProxy {

    /// <summary>サーバが返す SOAP フォールトの詳細</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class SOAPException {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("message", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string message;
    }
    /// <summary>暗号化された納付情報</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class encryptedNofuJohoResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("encryptedNofuJokyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string encryptedNofuJokyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuJokyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int nofuJokyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime nofuNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nofuNichijiSpecified;
    }
    /// <summary>電子証明書の検証結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class certificateVerificationResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("authorityKeyIdentifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string authorityKeyIdentifier;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("certificatePolicies", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string certificatePolicies;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("cRLDistributionPoints", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cRLDistributionPoints;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("issuerAltName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string issuerAltName;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("subjectAltName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string subjectAltName;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("verifyResult", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int verifyResult;
    }
    /// <summary>申請共通サービス (ws/misc)</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", ConfigurationName="Legal.FENROBEX.Tokinet.WSDLProxy.ShinseiKyotsu")]
    public interface ShinseiKyotsu {
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveShinseishaJohoResponse retrieveShinseishaJoho(retrieveShinseishaJohoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        encryptNofuJohoResponse encryptNofuJoho(encryptNofuJohoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        verifyCertificateResponse verifyCertificate(verifyCertificateRequest request);

    }
    /// <summary>申請者情報取得の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveShinseishaJoho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveShinseishaJohoRequest {

        public retrieveShinseishaJohoRequest() {
        }
    }
    /// <summary>申請者情報取得の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveShinseishaJohoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveShinseishaJohoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;

        public retrieveShinseishaJohoResponse() {
        }

        public retrieveShinseishaJohoResponse(string[] @return) {
            this.@return = @return;
        }
    }
}
