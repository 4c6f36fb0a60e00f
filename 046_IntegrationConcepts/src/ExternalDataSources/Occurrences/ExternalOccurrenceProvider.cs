/*
 * Gives access to external occurrences, grouped by type, for a given external article or room,
 * read from whichever external data source the registry currently holds. The source is captured at
 * construction and replaced whenever the registry raises ConnectionChanged: it is re-read when
 * connected and cleared to null otherwise. Both lookups check the connection first, then fetch the
 * occurrence handler from the source and delegate to it.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts.ConnectionStatus;
using Domain;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    internal sealed class ExternalOccurrenceProvider : IExternalOccurrenceProvider
    {
        private readonly IExternalDataSourceRegistry dataDataSourceRegistry;
        /// <summary>
        /// Mutable: rewritten by the ConnectionChanged handler, so each call uses the source
        /// current at that moment.
        /// </summary>
        private IExternalDataSource currentExternalDataSource;

        public ExternalOccurrenceProvider(IExternalDataSourceRegistry dataDataSourceRegistry)
        {
            this.dataDataSourceRegistry = dataDataSourceRegistry;
            this.dataDataSourceRegistry.ConnectionChanged += ExternalDataSourceRegistryConnectionChanged;
            this.dataDataSourceRegistry.ThrowIfNull(nameof(dataDataSourceRegistry));
            currentExternalDataSource = dataDataSourceRegistry.GetCurrent();
        }

        public IEnumerable<IInstanceGroupedForType> GetOccurrences(IExternalArticle externalArticle)
        {
            currentExternalDataSource.ThrowIfNotConnectedToExternalDataSource();
            // The generic handler is cast to IExternalOccurrenceHandler, and the cast throws
            // InvalidCastException if the source supplies a handler of another type.
            var occurrenceHandler = (IExternalOccurrenceHandler)currentExternalDataSource.GetObjectHandler<Occurrence, IExternalOccurrence>();
            return occurrenceHandler.GetExternalOccurrencesFor(externalArticle);
        }

        public IEnumerable<IInstanceGroupedForType> GetOccurrences(IExternalRoom externalRoom)
        {
            currentExternalDataSource.ThrowIfNotConnectedToExternalDataSource();
            var occurrenceHandler = (IExternalOccurrenceHandler)currentExternalDataSource.GetObjectHandler<Occurrence, IExternalOccurrence>();
            return occurrenceHandler.GetExternalOccurrencesFor(externalRoom);
        }

        private void ExternalDataSourceRegistryConnectionChanged()
        {
            this.currentExternalDataSource = this.dataDataSourceRegistry.IsConnected ? (this.currentExternalDataSource = this.dataDataSourceRegistry.GetCurrent()) : null;
        }
    }
}
