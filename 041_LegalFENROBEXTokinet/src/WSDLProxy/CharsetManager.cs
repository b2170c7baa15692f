namespace Legal.FENROBEX.Tokinet.WSDLProxy {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.multibytecode.tokinet.fenrobex.go.jp/", ConfigurationName="Legal.FENROBEX.Tokinet.WSDLProxy.CharsetManager")]
    public interface CharsetManager {
        
        // CODEGEN: Generating message contract since the wrapper name (getCharacterInfosByYomi) of message getCharacterInfosByYomi does not match the default value (getCharacterInfosByYomi)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCharacterInfosByYomiResponse getCharacterInfosByYomi(getCharacterInfosByYomiRequest request);

        // CODEGEN: Generating message contract since the wrapper name (getCharacterInfosByCode) of message getCharacterInfosByCode does not match the default value (getCharacterInfosByCode)
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(Legal.FENROBEX.Tokinet.WSDLProxy.SOAPException), Action="", Name="SOAPException")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCharacterInfosByCodeResponse getCharacterInfosByCode(getCharacterInfosByCodeRequest request);
    }
}
