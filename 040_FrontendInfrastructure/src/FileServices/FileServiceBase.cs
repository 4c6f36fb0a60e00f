/*
 * Common setup for the file service clients. It builds a WSHttpBinding from the base URL's scheme,
 * exposes whether the client is usable, and captures a reply header that later calls must resend.
 */
using System.Net;
using System.ServiceModel;

namespace Frontend.Infrastructure.FileServices
{
    public abstract class FileServiceBase
    {
        protected FileServiceBase(string baseUrl)
        {
            // This is a process-wide ServicePointManager setting, so it affects every HTTP request
            // in the application, not only this client.
            ServicePointManager.Expect100Continue = false; // Solves the WebException: An error occurred while processing your request.
            var scheme = new System.Uri(baseUrl).Scheme;
            // Uri.Scheme is lowercase, so any https URL enables transport security; every other
            // scheme, http included, runs with no security.
            var transportSecurityMode = scheme == "https" ? SecurityMode.Transport : SecurityMode.None;
            Binding = new WSHttpBinding
            {
                Name = "binding",
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                Security = { Mode = transportSecurityMode },
                ReliableSession = { Enabled = false },
                TransactionFlow = false,
                MaxReceivedMessageSize = 1048576,
                MaxBufferPoolSize = 5242880
            };
        }

        public bool Connected
        {
            get
            {
                // The non-short-circuit | evaluates both comparisons; only Created or Opened count
                // as connected, so Faulted or Closed clients skip their calls.
                return Client.State == CommunicationState.Created | Client.State == CommunicationState.Opened;
            }
        }

        protected WSHttpBinding Binding { get; private set; }
        protected ICommunicationObject Client { get; set; }
        protected OperationContextScope Context { get; set; }
        protected string HeaderName { get; private set; }
        protected string HeaderNameSpace { get; private set; }
        protected string HeaderValue { get; private set; }

        public void SetContext()
        {
            // Reads the first ReplyTo header of the last incoming reply, so it must run inside the
            // scope that a subclass opened before its first call, and it needs that reply to carry
            // at least one header.
            HeaderName = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Name;
            HeaderNameSpace = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].Namespace;
            HeaderValue = OperationContext.Current.IncomingMessageHeaders.ReplyTo.Headers[0].GetValue<string>();
        }
    }
}
