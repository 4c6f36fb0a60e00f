namespace Torvoza.Galtenix.Fileservice.Upload {
    using System.ServiceModel;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", ConfigurationName="Fileservice.Upload.FileUploadPortType")]
    public interface FileUploadPortType {
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:create", ReplyAction="urn:createResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Upload.Exception1), Action="urn:createException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        createResponse create(createRequest request);

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:append", ReplyAction="urn:appendResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Upload.Exception1), Action="urn:appendException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        appendResponse append(appendRequest request);

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:appendBase64", ReplyAction="urn:appendBase64Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Upload.Exception1), Action="urn:appendBase64Exception", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        appendBase64Response appendBase64(appendBase64Request request);

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:appendFinished", ReplyAction="urn:appendFinishedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Upload.Exception1), Action="urn:appendFinishedException", Name="Exception")]
        appendFinishedResponse appendFinished(appendFinishedRequest request);

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:replace", ReplyAction="urn:replaceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Upload.Exception1), Action="urn:replaceException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        replaceResponse replace(replaceRequest request);
    }
}
