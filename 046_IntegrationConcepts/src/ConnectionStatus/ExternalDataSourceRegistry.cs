/*
 * Tracks a set of external data sources, allowing at most one connected at a time, and exposes
 * which one is current. Each source's connection change updates the current source and re-fires a
 * shared weak event. GetCurrent throws when the remembered source has since disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;
using Infrastructure.TypeDiscovery;
using Integration.Concepts.ExternalDataSources;

namespace Integration.Concepts.ConnectionStatus
{
    [Singleton]
    public sealed class ExternalDataSourceRegistry : IExternalDataSourceRegistry
    {
        private readonly IEnumerable<IExternalDataSource> externalDataSources;
        private IExternalDataSource currentExternalDataSource;

        public ExternalDataSourceRegistry(IInstancesOf<IExternalDataSource> externalDataSources)
        {
            ConnectionChanged = new WeakEvent();
            this.externalDataSources = externalDataSources.ToList();

            foreach (var externalDataSource in this.externalDataSources)
            {
                externalDataSource.ConnectionChanged += DataSourceConnectionChanged;
            }

            // Initially the first already-connected source is current, or none.
            currentExternalDataSource = this.externalDataSources.FirstOrDefault(dataSource => dataSource.IsConnected);
        }

        public WeakEvent ConnectionChanged { get; set; }

        public bool IsConnected => currentExternalDataSource != null && currentExternalDataSource.IsConnected;

        public IExternalDataSource GetCurrent()
        {
            ThrowIfCurrentDataSourceIsDisconnected();
            return currentExternalDataSource;
        }

        public IEnumerable<IExternalDataSource> GetAvailableDataSources()
        {
            return externalDataSources.ToList();
        }

        /// <summary>
        /// A second connected source makes this throw before the current source changes or the
        /// event fires.
        /// </summary>
        private void DataSourceConnectionChanged(IExternalDataSource externalDataSource)
        {
            ThrowIfConnectedToMultipleDataSources();

            // The source that raised the change becomes current if connected; otherwise the
            // current source is cleared.
            currentExternalDataSource = externalDataSource.IsConnected ? externalDataSource : null;
            ConnectionChanged.Fire();
        }

        private void ThrowIfConnectedToMultipleDataSources()
        {
            if (externalDataSources.Count(dataSource => dataSource.IsConnected) > 1)
            {
                throw new NotSupportedException("Cannot connect to more than one external data source at a time.");
            }
        }

        private void ThrowIfCurrentDataSourceIsDisconnected()
        {
            // A null current source does not throw here, so GetCurrent returns null when nothing
            // is connected.
            if (currentExternalDataSource != null && !currentExternalDataSource.IsConnected)
            {
                throw new InvalidOperationException("The external data source is disconnected");
            }
        }
    }
}
