/*
 * Wraps three SOAP file-server clients (delete, download and upload) over one shared WSHttpBinding
 * built in the base constructor. Delete is a single self-contained call. Download and upload run
 * as sessions: start, Create or Replace opens an OperationContextScope on the client's channel and
 * makes the first call, then SetContext stores the name, namespace and value of the first header
 * on the reply address. Every later Read, Append or Finished call adds that header to its outgoing
 * message, so those calls need the opening call first and must run on the same thread, where the
 * scope set OperationContext.Current.
 */
using Torvoza.Galtenix.Fileservice.Delete;
using Torvoza.Galtenix.Fileservice.Download;
using Torvoza.Galtenix.Fileservice.Upload;
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Torvoza.Galtenix.Fileservice
{
    #region - - - - - - - - - - - - - - - - base class construct - - - - - - - - - - - - - - - - -
    /// <summary>
    /// Provides basic functionality to upload and download files
    /// </summary>
    public abstract class FileService
    {
        /// <summary>
        /// Stores the <see cref="WSHttpBinding">binding</see> used to communicate with the server
        /// </summary>
        protected WSHttpBinding binding;
        /// <summary>
        /// Stores the <see cref="OperationContextScope">context scope</see> of the communication process with the server
        /// </summary>
        protected OperationContextScope context;
        /// <summary>
        /// Gets or sets the name of the header of the communication process with the server 
        /// </summary>
        protected string hName;
        /// <summary>
        /// Gets or sets the namespace of the header of the communication process with the server 
        /// </summary>
        protected string hNs;
        /// <summary>
        /// Gets or sets the content of the header of the communication process with the server 
        /// </summary>
        protected string hValue;
        /// <summary>
        /// Gets or sets the client proxy object
        /// </summary>
        protected ICommunicationObject client;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileService"/> base class
        /// </summary>
        protected FileService()
        {
            // ServicePointManager is process-wide, so creating any service turns off the Expect:
            // 100-continue handshake for every HTTP request in the application.
            ServicePointManager.Expect100Continue = false;
            binding = new WSHttpBinding();
            binding.Name = "binding";
            binding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            // The binding adds no message or transport security of its own and, with reliable
            // sessions and transaction flow off, sends plain request/reply messages.
            binding.Security.Mode = SecurityMode.None;
            binding.ReliableSession.Enabled = false;
            binding.TransactionFlow = false;
        }
        /// <summary>
        /// Sets the <see cref="hName"/>, <see cref="hNs"/> and <see cref="hValue"/> 
        /// properties after a intial head-request to the server
        /// </summary>
        public void SetContext()
        {
            // Must run inside the scope right after a call, while OperationContext.Current holds
            // that reply's incoming headers. It takes the first header of the ReplyTo address and
            // throws if that address carries none.
            hName = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Name;
            hNs = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Namespace;
            hValue = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].GetValue<string>();
        }
        /// <summary>
        /// Gets a value indicating whether the service is connected to the server
        /// </summary>
        public bool Connected
        {
            get
            {
                // Created counts as connected as well as Opened, because a WCF client opens its
                // channel on its first call. Opening, Closing, Closed and Faulted all give false.
                return (this.client.State == CommunicationState.Created) |
                        (this.client.State == CommunicationState.Opened);
            }
        }
    }
    #endregion
    #region - - - - - - - - - - - - - - - - delete service - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// Provides functions to deete files on the Galtenix file server
    /// </summary>
    public class FileDeleteService : FileService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDeleteService"/> class
        /// and initializes a <see cref="FileDeletePortTypeClient"/> client
        /// </summary>
        /// <param name="cBaseUrl">The base uri of the Galtenix fileserver</param>
        public FileDeleteService(string cBaseUrl)
        {
            // The operation name is appended to the base URL as a path segment, and new Uri throws
            // UriFormatException unless the result is an absolute URI.
            Uri endpointUrl = new Uri(cBaseUrl + "/FileDelete");
            var endpointAddress = new EndpointAddress(endpointUrl);
            // The client is stored as ICommunicationObject so that Connected can use it, and
            // delete casts it back to the concrete type.
            this.client = new FileDeletePortTypeClient(this.binding, endpointAddress);
        }

        /// <summary>
        /// Permanently deletes a file on the Galtenix fileserver
        /// </summary>
        /// <param name="fileId">The id of the file</param>
        /// <param name="cTableType">The name of the file table</param>
        /// <param name="cServer">Stores the name of the Galtenix application server</param>
        /// <param name="cDatabase">Stores the name of the target Galtenix database</param>
        /// <param name="cUsername">Stores the username connecting to the Galtenix database</param>
        /// <param name="cMD5Password">Stores the MD5 hash value of the password connecting to the Galtenix database</param>
        /// <returns>A value indicating whether the operation was successful</returns>
        public bool delete(int fileId, string cTableType, string cServer, string cDatabase, string cUsername, string cMD5Password)
        {
            // No context scope is needed here, because everything the server receives travels in
            // the arguments of this one call.
            return ((FileDeletePortTypeClient)this.client).delete(fileId, cTableType, cServer, cDatabase, cUsername, cMD5Password);
        }
    }
    #endregion

    #region - - - - - - - - - - - - - - - - download service - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// Provides functions to download files via the Galtenix file server
    /// </summary>
    public class FileDownloadService : FileService
    {
        #region - - - - - - - - - - - - - - - - ctor - - - - - - - - - - - - - - - - - - - -
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDownloadService"/> service objects
        /// and initializes a <see cref="FileDownloadPortTypeClient"/> object
        /// </summary>
        /// <param name="cBaseUrl">The base uri of the Galtenix fileserver</param>
        public FileDownloadService(string cBaseUrl)
        {
            // Same URL scheme as the delete service, with /FileDownload as the path segment.
            Uri endpointUrl = new Uri(cBaseUrl + "/FileDownload");
            var endpointAddress = new EndpointAddress(endpointUrl);
            this.client = new FileDownloadPortTypeClient(this.binding, endpointAddress);
        }
        #endregion

        #region - - - - - - - - - - - - - - - - context functions - - - - - - - - - - - - - - - - - -
        /// <summary>
        /// Runs the initial head request of the download process on the target server
        /// </summary>
        /// <param name="nFileId">The id of the file to be downloaded</param>
        /// <param name="cTableType">The type/name of the target Galtenix file table</param>
        /// <param name="cServer">Stores the name of the Galtenix application server</param>
        /// <param name="cDatabase">Stores the name of the target Galtenix database</param>
        /// <param name="cUsername">Stores the username connecting to the Galtenix database</param>
        /// <param name="cMD5Password">Stores the MD5 hash value of the password connecting to the Galtenix database</param>
        /// <returns>A value indicating whether the operation was successful</returns>
        public bool start(int nFileId, string cTableType, string cServer, string cDatabase, string cUsername, string cMD5Password)
        {
            /* Since download chunks of data can be easily automized, we need to set a context before
             * the client starts communicating with the server.
             * The context object has to stay in scope during the complete download process. */
            this.context = new OperationContextScope(((FileDownloadPortTypeClient)this.client).InnerChannel);

            // The server's answer is treated as a size, and zero or less is reported as failure,
            // so a file of size zero also returns false.
            int nSize = ((FileDownloadPortTypeClient)this.client).start(nFileId, cTableType, cServer, cDatabase, cUsername, cMD5Password);
            // Read immediately after the call so that the header comes from this reply and not
            // from a later one.
            this.SetContext();
            return nSize > 0;
        }

        /// <summary>
        /// Downlaods a specified amount of content from a specified position
        /// to the current &amp; connected client
        /// </summary>
        /// <param name="nOffset">The offset (position) of the pointer in the file table the download will start 
        /// (each offset will automatically create a chunk of the size specified in <paramref name="nMaxLength"/>)</param>
        /// <param name="nMaxLength">The maximum data size to be downloaded in this chunk</param>
        /// <returns>The downloaded chunk of data as a byte array</returns>
        public byte[] Read(int nOffset, int nMaxLength)
        {
            /* Since the MessageHeader siehe this.context was started with is lost after the first chunk
             * was downloaded we have to re-create it manually when in-scope communication occurs. */
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(this.hName, this.hNs, this.hValue));
            // Needs start to have run on this thread first: without its scope
            // OperationContext.Current is null in client code, and without SetContext the header
            // fields are null. Offset and length are passed through unchanged, and the returned
            // array is whatever the server sends.
            return ((FileDownloadPortTypeClient)this.client).read(nOffset, nMaxLength);
        }
        #endregion
    }
    #endregion
    #region - - - - - - - - - - - - - - - - upload service - - - - - - - - - - - - - - - - - - - -
    /// <summary>
    /// Provides functions to upload files via the Galtenix file server
    /// </summary>
    public class FileUploadService : FileService
    {
        #region - - - - - - - - - - - - - - - - ctor - - - - - - - - - - - - - - - - - - - -
        /// <summary>
        /// Initializes a new instance of the <see cref="FileUploadService"/>
        /// and initializes a <see cref="FileUploadPortTypeClient"/> object
        /// </summary>
        /// <param name="cBaseUrl">The base uri of the Galtenix fileserver</param>
        public FileUploadService(string cBaseUrl)
        {
            // Same URL scheme as the other services, with /FileUpload as the path segment.
            Uri endpointUrl = new Uri(cBaseUrl + "/FileUpload");
            var endpointAddress = new EndpointAddress(endpointUrl);
            this.client = new FileUploadPortTypeClient(this.binding, endpointAddress);
        }
        #endregion

        #region - - - - - - - - - - - - - - - - context functions - - - - - - - - - - - - - - - - - -
        /// <summary>
        /// Runs the initial head request of the upload process on the target server
        /// </summary>
        /// <param name="cFileName">The name of the file to be uploaded</param>
        /// <param name="nFileSize">The size of the file to be uploaded</param>
        /// <param name="cTableType">The type/name of the target Galtenix file table</param>
        /// <param name="cServer">Stores the name of the Galtenix application server</param>
        /// <param name="cDatabase">Stores the name of the target Galtenix database</param>
        /// <param name="cUsername">Stores the username connecting to the Galtenix database</param>
        /// <param name="cMD5Password">Stores the MD5 hash value of the password connecting to the Galtenix database</param>
        /// <returns>The id of the created file</returns>
        public int Create(string cFileName, int nFileSize, string cTableType, string cServer, string cDatabase, string cUsername, string cMD5Password)
        {
            /* Since upload chunks of data can be easily automized, we need to set a context before
             * the client starts communicating with the server.
             * The context object has to stay in scope during the complete upload process. */
            this.context = new OperationContextScope(((FileUploadPortTypeClient)this.client).InnerChannel);

            // The scope opened above must still be current when SetContext runs, and it stays in
            // the field for the Append and Finished calls that follow. The server's file id is
            // returned unchanged.
            var uploadFileId = ((FileUploadPortTypeClient)this.client).create(cFileName, nFileSize, cTableType, cServer, cDatabase, cUsername, cMD5Password);
            this.SetContext();
            return uploadFileId;
        }

        /// <summary>
        /// Runs the initial head request of the upload process on the target server
        /// to replace an existing file
        /// </summary>
        /// <param name="nId">The id of the file to be replaced</param>
        /// <param name="nFileSize">The size of the file to be uploaded</param>
        /// <param name="cTableType">The type/name of the target Galtenix file table</param>
        /// <param name="cServer">Stores the name of the Galtenix application server</param>
        /// <param name="cDatabase">Stores the name of the target Galtenix database</param>
        /// <param name="cUsername">Stores the username connecting to the Galtenix database</param>
        /// <param name="cMD5Password">Stores the MD5 hash value of the password connecting to the Galtenix database</param>
        /// <returns>A value indicating whether the operation was successful</returns>
        public bool Replace(int nId, int nFileSize, string cTableType, string cServer, string cDatabase, string cUsername, string cMD5Password)
        {
            /* Since upload chunks of data can be easily automized, we need to set a context before
             * the client starts communicating with the server.
             * The context object has to stay in scope during the complete upload process. */
            this.context = new OperationContextScope(((FileUploadPortTypeClient)this.client).InnerChannel);

            // Same sequence as Create but for an existing id; the service's boolean reply is
            // returned unchanged.
            var uploadFileId = ((FileUploadPortTypeClient)this.client).replace(nId, nFileSize, cTableType, cServer, cDatabase, cUsername, cMD5Password);
            this.SetContext();
            return uploadFileId;
        }

        /// <summary>
        /// Appends the delegated data chunk to the file currently being uploaded to the Galtenix fileserver
        /// </summary>
        /// <param name="data">The data chunk to be appended</param>
        /// <returns>A value indicating whether the chunk was successfully uploaded and appended to the file</returns>
        public bool Append(byte[] data)
        {
            /* Since the MessageHeader siehe this.context was started with is lost after the first chunk
             * of data was uploaded we have to re-create it manually when in-scope communication occurs. */
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(this.hName, this.hNs, this.hValue));
            // Chunks are appended in call order, and the server's numeric reply counts as success
            // only when it is positive.
            return ((FileUploadPortTypeClient)this.client).append(data) > 0;
        }

        /// <summary>
        /// Closes the stream of the uploaded chunks 
        /// after all chunks have been uploaded
        /// </summary>
        /// <returns>A value indicating whether the finish request was successful</returns>
        public bool Finished()
        {
            // Ends the session with the same header, and only an exact, case-sensitive "ok" reply
            // counts as success.
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(this.hName, this.hNs, this.hValue));
            return ((FileUploadPortTypeClient)this.client).appendFinished() == "ok";
        }
        #endregion
    }
    #endregion
}
