/*
 * Builds the database filter that selects internal rooms corresponding to a set of external rooms,
 * keyed on the configured room key attribute.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public sealed class RoomsMatchFilterStore
    {
        private readonly IIfcConfigurationProvider configurationProvider;

        public RoomsMatchFilterStore(IIfcConfigurationProvider configurationProvider)
        {
            this.configurationProvider = configurationProvider;
        }

        public DbFilter GetMatchingGaltenixRoomsFilter(IEnumerable<IExternalRoom> externalRooms)
        {
            // Null or empty input throws, which is why the caller checks for an empty room list
            // first.
            externalRooms.ThrowIfNullOrEmpty(nameof(externalRooms));

            var rooms = externalRooms.AsList();
            var keyAttributeDefinition = configurationProvider.GetRoomConfiguration().KeyAttributeDefinition;
            // Reads each room's external key value and drops repeats. For example, rooms keyed A,
            // B, A give the value set A, B, which becomes an IN filter on the internal key
            // attribute.
            var ifcId = rooms.Select(e => e.GetElementValue(keyAttributeDefinition.ExternalAttributeDefinition).Value)
                                .Distinct();
            return DbFilter.In(keyAttributeDefinition.GaltenixAttributeDefinition as DbAttributeDefinition, ifcId);
        }
    }
}
