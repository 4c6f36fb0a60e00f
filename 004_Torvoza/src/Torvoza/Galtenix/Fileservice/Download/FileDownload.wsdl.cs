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

namespace Torvoza.Galtenix.Fileservice.Download {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="start", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class startRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int fileId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tableType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string server;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string database;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string md5Password;
        
        public startRequest() {
        }
        
        public startRequest(int fileId, string tableType, string server, string database, string username, string md5Password) {
            this.fileId = fileId;
            this.tableType = tableType;
            this.server = server;
            this.database = database;
            this.username = username;
            this.md5Password = md5Password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="startResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class startResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int @return;
        
        public startResponse() {
        }
        
        public startResponse(int @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="read", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class readRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int offset;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=1)]
        public int maxLength;
        
        public readRequest() {
        }
        
        public readRequest(int offset, int maxLength) {
            this.offset = offset;
            this.maxLength = maxLength;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="readResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class readResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] @return;
        
        public readResponse() {
        }
        
        public readResponse(byte[] @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Exception", Namespace="http://wsFile.wsServer.galtenix.torvoza.no")]
    public partial class Exception1 {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public object Exception { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FileDownloadPortTypeClient : System.ServiceModel.ClientBase<FileDownloadPortType>, FileDownloadPortType {
        
        public FileDownloadPortTypeClient() {
        }
        
        public FileDownloadPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileDownloadPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        startResponse FileDownloadPortType.start(startRequest request) {
            return base.Channel.start(request);
        }
        
        public int start(int fileId, string tableType, string server, string database, string username, string md5Password) {
            startRequest inValue = new startRequest();
            inValue.fileId = fileId;
            inValue.tableType = tableType;
            inValue.server = server;
            inValue.database = database;
            inValue.username = username;
            inValue.md5Password = md5Password;
            startResponse retVal = ((FileDownloadPortType)(this)).start(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        readResponse FileDownloadPortType.read(readRequest request) {
            return base.Channel.read(request);
        }
        
        public byte[] read(int offset, int maxLength) {
            readRequest inValue = new readRequest();
            inValue.offset = offset;
            inValue.maxLength = maxLength;
            readResponse retVal = ((FileDownloadPortType)(this)).read(inValue);
            return retVal.@return;
        }
    }
}
