/*
 * Builds a database filter that selects Galtenix rooms matching a set of external rooms by the
 * configured key attribute.
 */
using System.Collections.Generic;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Syncing;
using JetBrains.Annotations;
using System.Linq;

namespace Integration.Concepts.ExternalDataSources.DbFilters
{
    public class RoomFilterProvider 
    {
        private readonly IExternalRoomConfigurationProvider roomConfigurationProvider;

        public RoomFilterProvider(IExternalRoomConfigurationProvider roomConfigurationProvider)
        {
            this.roomConfigurationProvider = roomConfigurationProvider;
        }

        [NotNull]
        public DbFilter GetMatchingGaltenixRoomsFilter([NotNull] IEnumerable<IExternalRoom> externalRooms)
        {
            // The key attribute pair is read from the provider on every call, so configuration
            // changes apply to the next filter.
            var attConfigElement = this.roomConfigurationProvider.GetConfiguration().KeyAttributeDefinition;
            // Reads each external room's value for the external key attribute and removes
            // duplicates before building an In filter on the Galtenix attribute; for example, keys
            // "A", "B", "A" give In(key, {"A", "B"}).
            return DbFilter.In(attConfigElement.GaltenixAttributeDefinition as DbAttributeDefinition, externalRooms.Select(e => e.GetElementValue(attConfigElement.ExternalAttributeDefinition).Value).Distinct());
        }
    }
}
