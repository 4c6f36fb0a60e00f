namespace Torvoza.Galtenix.Fileservice.Download {
    using System.ServiceModel;
    
       
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", ConfigurationName="Fileservice.Download.FileDownloadPortType")]
    public interface FileDownloadPortType {
        
        
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:start", ReplyAction="urn:startResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Download.Exception1), Action="urn:startException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        startResponse start(startRequest request);

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:read", ReplyAction="urn:readResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Download.Exception1), Action="urn:readException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        readResponse read(readRequest request);
    }
  }
