/*
 * Matches internal Room items against rooms from the current external data source. GetMatches
 * first rejects null or duplicated input for both sequences. It then requires the registry's
 * current source to be connected. Finally it hands both sequences to that source's
 * Room/IExternalRoom object handler and returns that handler's match result unchanged.
 */
using System.Collections.Generic;
using Integration.Concepts.ConnectionStatus;
using Infrastructure.Extensions;
using Domain;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public sealed class ExternalRoomMatcher
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public ExternalRoomMatcher(IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
        }

        public SyncMatchResult<IExternalRoom, Room> GetMatches(IEnumerable<Room> galtenixRooms, IEnumerable<IExternalRoom> externalRooms)
        {
            galtenixRooms.ThrowIfNull(nameof(galtenixRooms));
            galtenixRooms.ThrowIfNotDistinct(nameof(galtenixRooms));

            externalRooms.ThrowIfNull(nameof(externalRooms));
            externalRooms.ThrowIfNotDistinct(nameof(externalRooms));

            externalDataSourceRegistry.GetCurrent().ThrowIfNotConnectedToExternalDataSource();

            return externalDataSourceRegistry.GetCurrent().GetObjectHandler<Room, IExternalRoom>().GetMatchResult(galtenixRooms, externalRooms);
        }
    }
}
