/*
 * Exposes one WCF service object that turns a LaunchUri call into a UriActivationEvent on the
 * global messenger and returns the outcome.
 */
using System.Diagnostics;
using System.ServiceModel;
using Desktop.Common.Wcf;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Notification;

namespace Galtenix.Client.WCF
{
    /// <summary>
    /// Single instance mode sends every call to one object, which GetInstance creates on its first
    /// call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfServiceProvider : IModelToDbWcfProxy
    {
        private static WcfServiceProvider serviceInstance;

        private WcfServiceProvider()
        {
        }

        public static WcfServiceProvider GetInstance()
        {
            return serviceInstance ?? (serviceInstance = new WcfServiceProvider());
        }

        public ModelToDbCallResult LaunchUri(string actionUri)
        {
            var uriActivationEvent = new UriActivationEvent {Uri = actionUri};
            Messenger.GlobalMessenger.Publish(uriActivationEvent);

            // ErrorMsg and UriParsedOk are read after Publish returns, so they hold whatever
            // handlers set; ProcessId identifies the answering process.
            return new ModelToDbCallResult
            {
                ErrMsg = uriActivationEvent.ErrorMsg,
                IsSuccessful = uriActivationEvent.UriParsedOk,
                ProcessId = Process.GetCurrentProcess().Id,
            };
        }
    }
}
