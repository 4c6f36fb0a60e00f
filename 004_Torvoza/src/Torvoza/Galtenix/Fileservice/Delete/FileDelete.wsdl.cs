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

namespace Torvoza.Galtenix.Fileservice.Delete {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Exception", Namespace="http://wsFile.wsServer.galtenix.torvoza.no")]
    public partial class Exception1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public object Exception { get; set; }
    }
}
