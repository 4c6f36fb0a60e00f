namespace Torvoza.Galtenix.Fileservice.Delete {
    using System.ServiceModel;
    
  
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", ConfigurationName="Fileservice.Delete.FileDeletePortType")]
    public interface FileDeletePortType {

        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [System.ServiceModel.OperationContractAttribute(Action="urn:delete", ReplyAction="urn:deleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Torvoza.Galtenix.Fileservice.Delete.Exception1), Action="urn:deleteException", Name="Exception")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        deleteResponse delete(deleteRequest request);
    }
}
