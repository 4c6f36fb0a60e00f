/*
 * Client for the "/FileUpload" endpoint under the base URL. Create or Replace opens an
 * OperationContextScope on the channel, makes the call, and stores the reply's header via
 * SetContext. Append and Finished then attach that header to each request. One of the first two
 * must therefore run before any Append, and its scope must still be current on the calling thread.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Torvoza.Galtenix.Fileservice.Upload;

namespace Infrastructure.FileService
{
	public class FileUploadService : FileService
	{
		public FileUploadService(string baseUrl)
		{
			var url = new Uri(baseUrl + "/FileUpload");

			var endpointAddress = new EndpointAddress(url);

			// An https URL switches the shared binding to transport security; any other scheme
			// stays unsecured.
			Binding.Security.Mode = url.Scheme == "https" ? SecurityMode.Transport : SecurityMode.None;

			Client = new FileUploadPortTypeClient(Binding, endpointAddress);
		}

		public int Create(string fileName, int fileSize, string tableType, string server, string database, string username, string md5Password)
		{
			Context = new OperationContextScope(((FileUploadPortTypeClient)Client).InnerChannel);

			var id = ((FileUploadPortTypeClient)Client).create(fileName, fileSize, tableType, server, database, username, md5Password);

			SetContext();

			// The id is passed through unchanged; FileUploadManager treats zero or less as
			// failure.
			return id;
		}

		public bool Replace(int id, int fileSize, string tableType, string server, string database, string username, string md5Password)
		{
			Context = new OperationContextScope(((FileUploadPortTypeClient)Client).InnerChannel);

			var result = ((FileUploadPortTypeClient)Client).replace(id, fileSize, tableType, server, database, username, md5Password);

			SetContext();

			return result;
		}

		public bool Append(byte[] data)
		{
			// Relies on the OperationContext scope opened by Create or Replace still being
			// current.
			OperationContext.Current.OutgoingMessageHeaders.Add(
				MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));

			// Only a positive service result counts as accepted.
			return ((FileUploadPortTypeClient)Client).append(data) > 0;
		}

		public bool Finished()
		{
			OperationContext.Current.OutgoingMessageHeaders.Add(
				MessageHeader.CreateHeader(HeaderName, HeaderNameSpace, HeaderValue));

			// Only the exact reply "ok" counts as a finished upload.
			return ((FileUploadPortTypeClient)Client).appendFinished() == "ok";
		}
	}
}
