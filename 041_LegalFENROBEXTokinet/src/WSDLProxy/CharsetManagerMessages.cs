namespace Legal.FENROBEX.Tokinet.WSDLProxy {

    /// <summary>文字情報</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/")]
    public partial class characterInfo {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("image", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] image;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("kakusus", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kakusus;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("kosekiCode", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kosekiCode;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("morohashiCode", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string morohashiCode;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("repRadicalCodes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string repRadicalCodes;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("yomisForSearch", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string yomisForSearch;
    }
    /// <summary>文字情報の検索結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/")]
    public partial class characterInfos {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("characterInfos", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public characterInfo[] characterInfos1;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("unlimitedRecordCount", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int unlimitedRecordCount;
    }
    /// <summary>読みによる文字検索の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "getCharacterInfosByYomi", WrapperNamespace = "http://ws.multibytecode.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class getCharacterInfosByYomiRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string yomi1;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string yomi2;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string yomi3;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string yomisOperant;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kakusu;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool kakusuMargin;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string radicalGroupCode;

        public getCharacterInfosByYomiRequest() {
        }

        public getCharacterInfosByYomiRequest(string yomi1, string yomi2, string yomi3, string yomisOperant, string kakusu, bool kakusuMargin, string radicalGroupCode) {
            this.yomi1 = yomi1;
            this.yomi2 = yomi2;
            this.yomi3 = yomi3;
            this.yomisOperant = yomisOperant;
            this.kakusu = kakusu;
            this.kakusuMargin = kakusuMargin;
            this.radicalGroupCode = radicalGroupCode;
        }
    }
    /// <summary>読みによる文字検索の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "getCharacterInfosByYomiResponse", WrapperNamespace = "http://ws.multibytecode.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class getCharacterInfosByYomiResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public characterInfos @return;

        public getCharacterInfosByYomiResponse() {
        }

        public getCharacterInfosByYomiResponse(characterInfos @return) {
            this.@return = @return;
        }
    }
    /// <summary>コードによる文字検索の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "getCharacterInfosByCode", WrapperNamespace = "http://ws.multibytecode.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class getCharacterInfosByCodeRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int charset;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string code;

        public getCharacterInfosByCodeRequest() {
        }

        public getCharacterInfosByCodeRequest(int charset, string code) {
            this.charset = charset;
            this.code = code;
        }
    }
    /// <summary>コードによる文字検索の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "getCharacterInfosByCodeResponse", WrapperNamespace = "http://ws.multibytecode.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class getCharacterInfosByCodeResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public characterInfos @return;

        public getCharacterInfosByCodeResponse() {
        }

        public getCharacterInfosByCodeResponse(characterInfos @return) {
            this.@return = @return;
        }
    }
    /// <summary>CharsetManager の WCF クライアント</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class CharsetManagerClient : System.ServiceModel.ClientBase<CharsetManager>, CharsetManager {

        public CharsetManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public getCharacterInfosByYomiResponse getCharacterInfosByYomi(getCharacterInfosByYomiRequest request) {
            return base.Channel.getCharacterInfosByYomi(request);
        }

        public getCharacterInfosByCodeResponse getCharacterInfosByCode(getCharacterInfosByCodeRequest request) {
            return base.Channel.getCharacterInfosByCode(request);
        }
    }
}
