using System;

namespace Integration.Concepts.ExternalDataSources
{
    /// <summary>
    /// Lets the data source handle its exceptions. When nothing is handled, the standard handler is
    /// used instead.
    /// </summary>
    public interface IExternalDataSourceExceptionHandler
    {
        /// <summary>
        ///     Use to manually handle exceptions in context to the ExternalDataSource
        /// </summary>
        /// <param name="exception">Exception that needs to be handled</param>
        /// <returns>Returns false if nothing has been handled and standard handler should be used</returns>
        bool HandleException(Exception exception);
    }
}
