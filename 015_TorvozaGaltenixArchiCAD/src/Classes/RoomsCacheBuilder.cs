/*
 * Loads database rooms and model zones, then wraps them in a MatchedRoomsCache that pairs them
 * later. The database query asks for the builder's default attributes plus the configuration's key
 * attribute, so the value used for matching is loaded with each room.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class RoomsCacheBuilder : IRoomsCacheBuilder<ACObjectItem, AcZoneItem>
    {
        public IMatchedRoomsCache<ACObjectItem, AcZoneItem> Build(
            IAttributeConfigurationExtended roomConfig,
            DbItemBuilder<Room> roomDbBuilder,
            DbFilter roomDbFilter,
            IModelItemsProvider<AcZoneItem> roomsInModelProvider)
        {
            // Union drops duplicates, so if the key attribute is already among the defaults, it is
            // requested only once.
            var requestedRoomDbItemAttributes = new List<DbAttributeDefinition>(
                roomDbBuilder.GetDefaultAttributeDefinitions().Union(new[] {
                    roomConfig.GaltenixAttributeKeyDefinition
                })).ToList();
            // Only rooms passing roomDbFilter are loaded, so rooms outside it can never be
            // matched.
            var roomsInDb = roomDbBuilder.GetItems(requestedRoomDbItemAttributes, roomDbFilter);

            var roomsInModel = roomsInModelProvider.GetModelItems();

            // Matching is deferred: the cache only stores these inputs until LoadContent is
            // called.
            return new MatchedRoomsCache(roomsInModel, roomsInDb, roomConfig);
        }
    }
}
