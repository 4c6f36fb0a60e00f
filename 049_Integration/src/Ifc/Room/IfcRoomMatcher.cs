/*
 * Matches domain rooms to external rooms. Every call builds a fresh EdmIfcRoomHandler from the
 * current room configuration and store factory, then asks it for the match result.
 */
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;
using System;
using System.Collections.Generic;

namespace Integration.IFC.Room
{
    public class IfcRoomMatcher
    {
        private readonly Func<Torvoza.Edm.IIfcObjectStore> getStore;
        private readonly IExternalRoomConfigurationProvider roomConfigurationProvider;

        public IfcRoomMatcher(IExternalRoomConfigurationProvider roomConfigurationProvider, Func<Torvoza.Edm.IIfcObjectStore> getStore)
        {
            this.roomConfigurationProvider = roomConfigurationProvider;
            this.getStore = getStore;
        }

        public SyncMatchResult<IExternalRoom, Domain.Room> GetMatches(IEnumerable<Domain.Room> galtenixRooms, IEnumerable<IExternalRoom> externalRooms)
        {
            // Domain rooms must be non-null, non-empty and distinct; external rooms may be empty
            // but must be non-null and distinct.
            galtenixRooms.ThrowIfNullOrEmpty(nameof(galtenixRooms));
            galtenixRooms.ThrowIfNotDistinct(nameof(galtenixRooms));

            externalRooms.ThrowIfNull(nameof(externalRooms));
            externalRooms.ThrowIfNotDistinct(nameof(externalRooms));

            // Creating the handler per call means no cached external rooms carry over between
            // calls.
            var handler = EdmIfcRoomHandler.Create(roomConfigurationProvider.GetConfiguration(), this.getStore);

            return handler.GetMatchResult(galtenixRooms, externalRooms);
        }
    }

}
