/*
 * Guards callers against an external data source that is null or not connected, throwing
 * InvalidOperationException in either case.
 */
using System;

namespace Integration.Concepts.ExternalDataSources
{
    public static class ExternalDataSourceExtensions
    {
        public static void ThrowIfNotConnectedToExternalDataSource(this IExternalDataSource externalDataSource)
        {
            if (externalDataSource == null || !externalDataSource.IsConnected)
            {
                throw new InvalidOperationException("Not connected to external data source");
            }
        }
    }
}
