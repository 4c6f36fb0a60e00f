/*
 * Tracks external data sources: the current source, all available sources, a connection flag and a
 * weak event for connection changes.
 */
using System.Collections.Generic;
using Infrastructure.Notification;
using Integration.Concepts.ExternalDataSources;

namespace Integration.Concepts.ConnectionStatus
{
    public interface IExternalDataSourceRegistry
    {
        WeakEvent ConnectionChanged { get; set; }

        bool IsConnected { get; }

        IExternalDataSource GetCurrent();

        IEnumerable<IExternalDataSource> GetAvailableDataSources();
    }
}
