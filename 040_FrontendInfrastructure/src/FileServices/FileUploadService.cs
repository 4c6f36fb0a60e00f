/*
 * Wraps the generated upload client at the base URL plus "/FileUpload". Create or Replace opens an
 * OperationContextScope and captures the reply header through SetContext; Append and Finished then
 * resend that header on every call. One of the first two must therefore run before the others.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Torvoza.Galtenix.Fileservice.Upload;

namespace Frontend.Infrastructure.FileServices
{
    public class FileUploadService : FileServiceBase
    {
        public FileUploadService(string baseUrl)
            : base(baseUrl)
        {
            var endpoint = new EndpointAddress(new Uri(baseUrl + "/FileUpload"));
            Client = new FileUploadPortTypeClient(Binding, endpoint);
        }

        public int Create(string fileName, int fileSize, string tableType, string server, string database, string username, string md5Password)
        {
            Context = new OperationContextScope(((FileUploadPortTypeClient)Client).InnerChannel);
            // The reply is the new file id, returned unchanged; the caller decides what counts as
            // a valid id.
            var returnValue = ((FileUploadPortTypeClient)Client).create(fileName, fileSize, tableType, server, database, username, md5Password);
            SetContext();
            return returnValue;
        }

        public bool Replace(int id, int fileSize, string tableType, string server, string database, string username, string md5Password)
        {
            Context = new OperationContextScope(((FileUploadPortTypeClient)Client).InnerChannel);
            var returnValue = ((FileUploadPortTypeClient)Client).replace(id, fileSize, tableType, server, database, username, md5Password);
            SetContext();
            return returnValue;
        }

        public bool Append(byte[] data)
        {
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));
            // Only a positive reply from append counts as success.
            return ((FileUploadPortTypeClient)Client).append(data) > 0;
        }

        public bool Finished()
        {
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));
            // Success needs the exact, case-sensitive reply "ok".
            return ((FileUploadPortTypeClient)Client).appendFinished() == "ok";
        }
    }
}
