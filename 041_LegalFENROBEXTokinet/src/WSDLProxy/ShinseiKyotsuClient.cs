namespace Legal.FENROBEX.Tokinet.WSDLProxy {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "encryptNofuJoho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class encryptNofuJohoRequest {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nofuBango;

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kakuninBango;

        public encryptNofuJohoRequest() {
        }
        
        public encryptNofuJohoRequest(string nofuBango, string kakuninBango) {
            this.nofuBango = nofuBango;
            this.kakuninBango = kakuninBango;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "encryptNofuJohoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class encryptNofuJohoResponse {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public encryptedNofuJohoResponse @return;

        public encryptNofuJohoResponse() {
        }
        
        public encryptNofuJohoResponse(encryptedNofuJohoResponse @return) {
            this.@return = @return;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "verifyCertificate", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class verifyCertificateRequest {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] certificate;

        public verifyCertificateRequest() {
        }
        
        public verifyCertificateRequest(byte[] certificate) {
            this.certificate = certificate;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "verifyCertificateResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class verifyCertificateResponse {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public certificateVerificationResponse @return;

        public verifyCertificateResponse() {
        }
        
        public verifyCertificateResponse(certificateVerificationResponse @return) {
            this.@return = @return;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ShinseiKyotsuClient : System.ServiceModel.ClientBase<ShinseiKyotsu>, ShinseiKyotsu {
        
        public ShinseiKyotsuClient() {
        }
        
        public ShinseiKyotsuClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ShinseiKyotsuClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ShinseiKyotsuClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ShinseiKyotsuClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveShinseishaJohoResponse ShinseiKyotsu.retrieveShinseishaJoho(retrieveShinseishaJohoRequest request) {
            return base.Channel.retrieveShinseishaJoho(request);
        }
        
        public string[] retrieveShinseishaJoho() {
            retrieveShinseishaJohoRequest inValue = new retrieveShinseishaJohoRequest();
            retrieveShinseishaJohoResponse retVal = ((ShinseiKyotsu)(this)).retrieveShinseishaJoho(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        encryptNofuJohoResponse ShinseiKyotsu.encryptNofuJoho(encryptNofuJohoRequest request) {
            return base.Channel.encryptNofuJoho(request);
        }
        
        public encryptedNofuJohoResponse encryptNofuJoho(string nofuBango, string kakuninBango) {
            encryptNofuJohoRequest inValue = new encryptNofuJohoRequest();
            inValue.nofuBango = nofuBango;
            inValue.kakuninBango = kakuninBango;
            encryptNofuJohoResponse retVal = ((ShinseiKyotsu)(this)).encryptNofuJoho(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        verifyCertificateResponse ShinseiKyotsu.verifyCertificate(verifyCertificateRequest request) {
            return base.Channel.verifyCertificate(request);
        }

        public certificateVerificationResponse verifyCertificate(byte[] certificate) {
            verifyCertificateRequest inValue = new verifyCertificateRequest();
            inValue.certificate = certificate;
            verifyCertificateResponse retVal = ((ShinseiKyotsu)(this)).verifyCertificate(inValue);
            return retVal.@return;
        }
    }
}
