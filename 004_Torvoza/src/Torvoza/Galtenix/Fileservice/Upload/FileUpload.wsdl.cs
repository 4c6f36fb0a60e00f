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

namespace Torvoza.Galtenix.Fileservice.Upload {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class createRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fileName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=1)]
        public int fileSize;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tableType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string server;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string database;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string md5Password;
        
        public createRequest() {
        }
        
        public createRequest(string fileName, int fileSize, string tableType, string server, string database, string username, string md5Password) {
            this.fileName = fileName;
            this.fileSize = fileSize;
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class createResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int @return;
        
        public createResponse() {
        }
        
        public createResponse(int @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="append", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public byte[] data;
        
        public appendRequest() {
        }
        
        public appendRequest(byte[] data) {
            this.data = data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int @return;
        
        public appendResponse() {
        }
        
        public appendResponse(int @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendBase64Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string data;
        
        public appendBase64Request() {
        }
        
        public appendBase64Request(string data) {
            this.data = data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64Response", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendBase64Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int @return;
        
        public appendBase64Response() {
        }
        
        public appendBase64Response(int @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinished", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendFinishedRequest {
        
        public appendFinishedRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinishedResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class appendFinishedResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @return;
        
        public appendFinishedResponse() {
        }
        
        public appendFinishedResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="replace", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class replaceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public int id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=1)]
        public int fileSize;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string tableType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string server;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string database;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string md5Password;
        
        public replaceRequest() {
        }
        
        public replaceRequest(int id, int fileSize, string tableType, string server, string database, string username, string md5Password) {
            this.id = id;
            this.fileSize = fileSize;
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="replaceResponse", WrapperNamespace="http://wsFile.wsServer.galtenix.torvoza.no", IsWrapped=true)]
    public class replaceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://wsFile.wsServer.galtenix.torvoza.no", Order=0)]
        public bool @return;
        
        public replaceResponse() {
        }
        
        public replaceResponse(bool @return) {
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
    public class FileUploadPortTypeClient : System.ServiceModel.ClientBase<FileUploadPortType>, FileUploadPortType {
        
        public FileUploadPortTypeClient() {
        }
        
        public FileUploadPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileUploadPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        createResponse FileUploadPortType.create(createRequest request) {
            return base.Channel.create(request);
        }
        
        public int create(string fileName, int fileSize, string tableType, string server, string database, string username, string md5Password) {
            createRequest inValue = new createRequest();
            inValue.fileName = fileName;
            inValue.fileSize = fileSize;
            inValue.tableType = tableType;
            inValue.server = server;
            inValue.database = database;
            inValue.username = username;
            inValue.md5Password = md5Password;
            createResponse retVal = ((FileUploadPortType)(this)).create(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        appendResponse FileUploadPortType.append(appendRequest request) {
            return base.Channel.append(request);
        }
        
        public int append(byte[] data) {
            appendRequest inValue = new appendRequest();
            inValue.data = data;
            appendResponse retVal = ((FileUploadPortType)(this)).append(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        appendBase64Response FileUploadPortType.appendBase64(appendBase64Request request) {
            return base.Channel.appendBase64(request);
        }
        
        public int appendBase64(string data) {
            appendBase64Request inValue = new appendBase64Request();
            inValue.data = data;
            appendBase64Response retVal = ((FileUploadPortType)(this)).appendBase64(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        appendFinishedResponse FileUploadPortType.appendFinished(appendFinishedRequest request) {
            return base.Channel.appendFinished(request);
        }
        
        public string appendFinished() {
            appendFinishedRequest inValue = new appendFinishedRequest();
            appendFinishedResponse retVal = ((FileUploadPortType)(this)).appendFinished(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        replaceResponse FileUploadPortType.replace(replaceRequest request) {
            return base.Channel.replace(request);
        }
        
        public bool replace(int id, int fileSize, string tableType, string server, string database, string username, string md5Password) {
            replaceRequest inValue = new replaceRequest();
            inValue.id = id;
            inValue.fileSize = fileSize;
            inValue.tableType = tableType;
            inValue.server = server;
            inValue.database = database;
            inValue.username = username;
            inValue.md5Password = md5Password;
            replaceResponse retVal = ((FileUploadPortType)(this)).replace(inValue);
            return retVal.@return;
        }
    }
}
