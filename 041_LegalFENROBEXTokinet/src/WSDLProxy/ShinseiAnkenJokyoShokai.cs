namespace Legal.FENROBEX.Tokinet.WSDLProxy {

    /// <summary>申請案件状況照会サービス (ws/inquiry)</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", ConfigurationName="Legal.FENROBEX.Tokinet.WSDLProxy.ShinseiAnkenJokyoShokai")]
    public interface ShinseiAnkenJokyoShokai {
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveShoriJokyoResponse retrieveShoriJokyo(retrieveShoriJokyoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveNofuJohoResponse retrieveNofuJoho(retrieveNofuJohoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveKobunshoResponse retrieveKobunsho(retrieveKobunshoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveTotatsuJohoResponse retrieveTotatsuJoho(retrieveTotatsuJohoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveJuryoJohoResponse retrieveJuryoJoho(retrieveJuryoJohoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveOshiraseResponse retrieveOshirase(retrieveOshiraseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveOshiraseTempuResponse retrieveOshiraseTempu(retrieveOshiraseTempuRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        retrieveMishikkouResponse retrieveMishikkou(retrieveMishikkouRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        completeTetsuzukiResponse completeTetsuzuki(completeTetsuzukiRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        completeMishikkouResponse completeMishikkou(completeMishikkouRequest request);

    }
    /// <summary>処理状況</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class shoriJokyoResponce {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuJokyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nofuJokyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("saishuKoshinNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime saishuKoshinNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saishuKoshinNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shinseiBango", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shoriJokyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int shoriJokyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("tsusu", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int tsusu;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("uketsukeNengappi", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime uketsukeNengappi;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uketsukeNengappiSpecified;
    }
    /// <summary>納付情報</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class nofuJohoResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("kakuninBango", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string kakuninBango;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuBango", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string nofuBango;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuGaku", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal nofuGaku;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nofuGakuSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuJohoHakkoNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime nofuJohoHakkoNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nofuJohoHakkoNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuJokyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int nofuJokyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuKikanSaishuNengappi", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime nofuKikanSaishuNengappi;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nofuKikanSaishuNengappiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nofuNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime nofuNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nofuNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shunoKikanBango", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shunoKikanBango;
    }
    /// <summary>到達情報</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class totatsuJohoResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("totatsuNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime totatsuNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totatsuNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("totatsuTsuchi", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] totatsuTsuchi;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("uketsukeKekka", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int uketsukeKekka;
    }
    /// <summary>受付番号</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class uketsukeBango {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("edaban1", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string edaban1;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("edaban2", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string edaban2;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("homban", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string homban;
    }
    /// <summary>受領情報</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class juryoJohoResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("juryoTsuchi", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string juryoTsuchi;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shogyoHojinKubun", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shogyoHojinKubun;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("uketsukeBangos", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public uketsukeBango[] uketsukeBangos;
    }
    /// <summary>お知らせ</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class oshiraseResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("oshiraseKubun", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int oshiraseKubun;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("oshiraseNaiyo", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string oshiraseNaiyo;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("oshiraseNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime oshiraseNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool oshiraseNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("oshiraseTsuban", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int oshiraseTsuban;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("tempuFileUmu", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool tempuFileUmu;
    }
    /// <summary>手続終了の結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class tetsuzukiCompleteResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("saishuKoshinNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime saishuKoshinNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saishuKoshinNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool status;
    }
    /// <summary>未失効照会の取得済通知の結果</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/")]
    public partial class mishikkouCompleteResponse {

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("saishuKoshinNichiji", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime saishuKoshinNichiji;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool saishuKoshinNichijiSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool status;
    }
    /// <summary>retrieveShoriJokyo の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveShoriJokyo", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveShoriJokyoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] shinseiBangos;

        public retrieveShoriJokyoRequest() {
        }

        public retrieveShoriJokyoRequest(string[] shinseiBangos) {
            this.shinseiBangos = shinseiBangos;
        }
    }
    /// <summary>retrieveShoriJokyo の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveShoriJokyoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveShoriJokyoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public shoriJokyoResponce[] @return;

        public retrieveShoriJokyoResponse() {
        }

        public retrieveShoriJokyoResponse(shoriJokyoResponce[] @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveNofuJoho の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveNofuJoho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveNofuJohoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public retrieveNofuJohoRequest() {
        }

        public retrieveNofuJohoRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>retrieveNofuJoho の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveNofuJohoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveNofuJohoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public nofuJohoResponse[] @return;

        public retrieveNofuJohoResponse() {
        }

        public retrieveNofuJohoResponse(nofuJohoResponse[] @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveKobunsho の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveKobunsho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveKobunshoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public retrieveKobunshoRequest() {
        }

        public retrieveKobunshoRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>retrieveKobunsho の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveKobunshoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveKobunshoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] @return;

        public retrieveKobunshoResponse() {
        }

        public retrieveKobunshoResponse(byte[] @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveTotatsuJoho の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveTotatsuJoho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveTotatsuJohoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public retrieveTotatsuJohoRequest() {
        }

        public retrieveTotatsuJohoRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>retrieveTotatsuJoho の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveTotatsuJohoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveTotatsuJohoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public totatsuJohoResponse @return;

        public retrieveTotatsuJohoResponse() {
        }

        public retrieveTotatsuJohoResponse(totatsuJohoResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveJuryoJoho の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveJuryoJoho", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveJuryoJohoRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public retrieveJuryoJohoRequest() {
        }

        public retrieveJuryoJohoRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>retrieveJuryoJoho の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveJuryoJohoResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveJuryoJohoResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public juryoJohoResponse @return;

        public retrieveJuryoJohoResponse() {
        }

        public retrieveJuryoJohoResponse(juryoJohoResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveOshirase の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveOshirase", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveOshiraseRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int oshiraseTsuban;

        public retrieveOshiraseRequest() {
        }

        public retrieveOshiraseRequest(string shinseiBango, int oshiraseTsuban) {
            this.shinseiBango = shinseiBango;
            this.oshiraseTsuban = oshiraseTsuban;
        }
    }
    /// <summary>retrieveOshirase の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveOshiraseResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveOshiraseResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oshiraseResponse @return;

        public retrieveOshiraseResponse() {
        }

        public retrieveOshiraseResponse(oshiraseResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveOshiraseTempu の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveOshiraseTempu", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveOshiraseTempuRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int oshiraseTsuban;

        public retrieveOshiraseTempuRequest() {
        }

        public retrieveOshiraseTempuRequest(string shinseiBango, int oshiraseTsuban) {
            this.shinseiBango = shinseiBango;
            this.oshiraseTsuban = oshiraseTsuban;
        }
    }
    /// <summary>retrieveOshiraseTempu の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveOshiraseTempuResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveOshiraseTempuResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="base64Binary")]
        public byte[] @return;

        public retrieveOshiraseTempuResponse() {
        }

        public retrieveOshiraseTempuResponse(byte[] @return) {
            this.@return = @return;
        }
    }
    /// <summary>retrieveMishikkou の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveMishikkou", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveMishikkouRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public retrieveMishikkouRequest() {
        }

        public retrieveMishikkouRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>retrieveMishikkou の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "retrieveMishikkouResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class retrieveMishikkouResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public oshiraseResponse @return;

        public retrieveMishikkouResponse() {
        }

        public retrieveMishikkouResponse(oshiraseResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>completeTetsuzuki の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "completeTetsuzuki", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class completeTetsuzukiRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public completeTetsuzukiRequest() {
        }

        public completeTetsuzukiRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>completeTetsuzuki の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "completeTetsuzukiResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class completeTetsuzukiResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public tetsuzukiCompleteResponse @return;

        public completeTetsuzukiResponse() {
        }

        public completeTetsuzukiResponse(tetsuzukiCompleteResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>completeMishikkou の要求</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "completeMishikkou", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class completeMishikkouRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string shinseiBango;

        public completeMishikkouRequest() {
        }

        public completeMishikkouRequest(string shinseiBango) {
            this.shinseiBango = shinseiBango;
        }
    }
    /// <summary>completeMishikkou の応答</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "completeMishikkouResponse", WrapperNamespace = "http://ws.reception.tokinet.fenrobex.go.jp/", IsWrapped = true)]
    public partial class completeMishikkouResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ws.reception.tokinet.fenrobex.go.jp/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mishikkouCompleteResponse @return;

        public completeMishikkouResponse() {
        }

        public completeMishikkouResponse(mishikkouCompleteResponse @return) {
            this.@return = @return;
        }
    }
    /// <summary>ShinseiAnkenJokyoShokai の WCF クライアント</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class ShinseiAnkenJokyoShokaiClient : System.ServiceModel.ClientBase<ShinseiAnkenJokyoShokai>, ShinseiAnkenJokyoShokai {

        public ShinseiAnkenJokyoShokaiClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public retrieveShoriJokyoResponse retrieveShoriJokyo(retrieveShoriJokyoRequest request) {
            return base.Channel.retrieveShoriJokyo(request);
        }

        public retrieveNofuJohoResponse retrieveNofuJoho(retrieveNofuJohoRequest request) {
            return base.Channel.retrieveNofuJoho(request);
        }

        public retrieveKobunshoResponse retrieveKobunsho(retrieveKobunshoRequest request) {
            return base.Channel.retrieveKobunsho(request);
        }

        public retrieveTotatsuJohoResponse retrieveTotatsuJoho(retrieveTotatsuJohoRequest request) {
            return base.Channel.retrieveTotatsuJoho(request);
        }

        public retrieveJuryoJohoResponse retrieveJuryoJoho(retrieveJuryoJohoRequest request) {
            return base.Channel.retrieveJuryoJoho(request);
        }

        public retrieveOshiraseResponse retrieveOshirase(retrieveOshiraseRequest request) {
            return base.Channel.retrieveOshirase(request);
        }

        public retrieveOshiraseTempuResponse retrieveOshiraseTempu(retrieveOshiraseTempuRequest request) {
            return base.Channel.retrieveOshiraseTempu(request);
        }

        public retrieveMishikkouResponse retrieveMishikkou(retrieveMishikkouRequest request) {
            return base.Channel.retrieveMishikkou(request);
        }

        public completeTetsuzukiResponse completeTetsuzuki(completeTetsuzukiRequest request) {
            return base.Channel.completeTetsuzuki(request);
        }

        public completeMishikkouResponse completeMishikkou(completeMishikkouRequest request) {
            return base.Channel.completeMishikkou(request);
        }
    }
}
