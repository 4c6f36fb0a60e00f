/*
 * Base for WCF file service clients. The constructor builds a WSHttpBinding that subclasses adjust
 * before creating Client: unsecured by default, a 1 MB message limit and a 5 MB buffer pool.
 * Subclasses open an OperationContextScope for their first call, then SetContext copies the first
 * ReplyTo header of the reply. Later calls add that header to outgoing messages so the service can
 * tie them to the same transfer.
 */
using System.Net;
using System.ServiceModel;

namespace Infrastructure.FileService
{
	public abstract class FileService  
	{
		protected FileService()
		{
			// This ServicePointManager setting is process-wide, so it affects all HTTP requests,
			// not only this client.
			ServicePointManager.Expect100Continue = false;

			Binding = new WSHttpBinding
					  {
						  Name = "binding",
						  HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
						  Security = { Mode = SecurityMode.None },
						  ReliableSession = { Enabled = false },
						  TransactionFlow = false,
						  MaxReceivedMessageSize = 1048576,
						  MaxBufferPoolSize = 5242880
					  };
		}

		protected WSHttpBinding Binding { get; private set; }

		protected ICommunicationObject Client { get; set; }

		protected OperationContextScope Context { get; set; }

		public bool Connected
		{
			// A client that has been created but not yet opened also counts as connected.
			get { return Client.State == CommunicationState.Created | Client.State == CommunicationState.Opened; }
		}

		protected string HeaderName { get; private set; }

		protected string HeaderNameSpace { get; private set; }

		protected string HeaderValue { get; private set; }

		public void SetContext()
		{
			// Needs a current OperationContext from a completed call; only the first ReplyTo
			// header is used.
			HeaderName = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Name;
			HeaderNameSpace = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Namespace;
			HeaderValue = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].GetValue<string>();
		}
	}
}
