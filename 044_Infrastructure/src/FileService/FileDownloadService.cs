/*
 * Client for the "/FileDownload" endpoint under the base URL. Start opens an OperationContextScope
 * on the channel, calls start, and then copies the reply's header through SetContext. Read
 * attaches that header to every later request, so Start must run first and its scope must still be
 * current on the calling thread.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Torvoza.Galtenix.Fileservice.Download;

namespace Infrastructure.FileService
{
	public class FileDownloadService : FileService
	{
		public FileDownloadService(string baseUrl)
		{
			var url = new Uri(baseUrl + "/FileDownload");

			var endpointAddress = new EndpointAddress(url);

			// An https URL switches the shared binding to transport security; any other scheme
			// stays unsecured.
			Binding.Security.Mode = url.Scheme == "https" ? SecurityMode.Transport : SecurityMode.None;

			Client = new FileDownloadPortTypeClient(Binding, endpointAddress);
		}

		public bool Start(int fileId, string tableType, string server, string database, string username, string md5Password)
		{
			Context = new OperationContextScope(((FileDownloadPortTypeClient)Client).InnerChannel);

			var result = ((FileDownloadPortTypeClient)Client).start(fileId, tableType, server, database, username, md5Password);

			SetContext();

			// Only a positive service result counts as started.
			return result > 0;
		}

		public byte[] Read(int offset, int maxLength)
		{
			// Relies on the OperationContext scope created by Start still being current.
			OperationContext.Current.OutgoingMessageHeaders.Add(
				MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));

			return ((FileDownloadPortTypeClient)Client).read(offset, maxLength);
		}
	}
}
