/*
 * Turns EDM command errors from an external data source into a warning box and tells the caller
 * whether the exception was dealt with.
 */
using Frontend.WPF.Services;
using Integration.Concepts.ExternalDataSources;
using Torvoza.Edm;
using System;

namespace SYVARO.ExternalSystems.IFC
{
    public class EdmExceptionHandler : IExternalDataSourceExceptionHandler
    {

        private readonly IMessageBoxService messageBoxService;

        public EdmExceptionHandler(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public bool HandleException(Exception exception)
        {

            // Any other exception type returns false so the caller goes on handling it; only an
            // EdmCommandException is shown, with its message, and reported as handled by returning
            // true.
            if (!(exception is EdmCommandException))
            {
                return false;
            }

            messageBoxService.Warn("The external datasource (EDM server) returned an error: " + exception.Message, "ERROR");
            return true;
        }

    }

}
