/*
 * Wraps the generated download client at the base URL plus "/FileDownload". It keeps the session
 * header captured by Start so that later Read calls can send it back.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Torvoza.Galtenix.Fileservice.Download;

namespace Frontend.Infrastructure.FileServices
{
    public class FileDownloadService : FileServiceBase
    {
        public FileDownloadService(string baseUrl)
            : base(baseUrl)
        {
            var endpoint = new EndpointAddress(new Uri(baseUrl + "/FileDownload"));
            Client = new FileDownloadPortTypeClient(Binding, endpoint);
        }

        public bool Start(int fileId, string tableType, string server, string database, string username, string md5Password)
        {
            // The scope makes this channel's context OperationContext.Current for the calls that
            // follow; SetContext then reads the first ReplyTo header from the start reply.
            Context = new OperationContextScope(((FileDownloadPortTypeClient)Client).InnerChannel);

            var returnValue = ((FileDownloadPortTypeClient)Client).start(fileId, tableType, server, database, username, md5Password);
            
            SetContext();

            // Only a positive reply from start counts as success.
            return returnValue > 0;
        }

        public byte[] Read(int offset, int maxLength)
        {
            // Every Read adds the header captured by Start to the outgoing message, so Read
            // depends on Start having run first.
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));
            return ((FileDownloadPortTypeClient)Client).read(offset, maxLength);
        }
    }
}
