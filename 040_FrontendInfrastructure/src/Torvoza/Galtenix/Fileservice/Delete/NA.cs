namespace Torvoza.Galtenix.Fileservice.Delete {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class deleteRequest {
        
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
        
        public deleteRequest() {
        }
        
        public deleteRequest(int fileId, string tableType, string server, string database, string username, string md5Password) {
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class deleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public bool @return;
        
        public deleteResponse() {
        }
        
        public deleteResponse(bool @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FileDeletePortTypeClient : System.ServiceModel.ClientBase<FileDeletePortType>, FileDeletePortType {
        
        public FileDeletePortTypeClient() {
        }
        
        public FileDeletePortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileDeletePortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileDeletePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileDeletePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        deleteResponse FileDeletePortType.delete(deleteRequest request) {
            return base.Channel.delete(request);
        }
        
        public bool delete(int fileId, string tableType, string server, string database, string username, string md5Password) {
            deleteRequest inValue = new deleteRequest();
            inValue.fileId = fileId;
            inValue.tableType = tableType;
            inValue.server = server;
            inValue.database = database;
            inValue.username = username;
            inValue.md5Password = md5Password;
            deleteResponse retVal = ((FileDeletePortType)(this)).delete(inValue);
            return retVal.@return;
        }
    }

}
