/*
 * Builds a rooms cache: it loads database rooms with the needed attributes, reads rooms from the
 * model provider, and hands both, with the room configuration, to MatchedRoomsCache.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Linq;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;

    public class RoomsCacheBuilder : IRoomsCacheBuilder<RevitInstance, RevitSpatialElement>
    {
        public MatchedRoomsCache<RevitInstance, RevitSpatialElement> Build(
            AttributeConfiguration roomConfig,
            RoomBuilder roomDbBuilder,
            DbFilter roomDbFilter,
            IModelItemsProvider<RevitSpatialElement> roomsInModelProvider)
        {
            // The configuration's key attribute is added to the builder's default attributes, and
            // Union drops it if it is already present, so the database rooms always carry that
            // key.
            var roomDbAttributes = roomDbBuilder.GetDefaultAttributeDefinitions().Union(new[] { roomConfig.GaltenixAttributeKeyDefinition }).ToList();
            var roomsInDb = roomDbBuilder.GetItems(roomDbAttributes, roomDbFilter);
            var roomsInModel = roomsInModelProvider.GetModelItems();

            return new MatchedRoomsCache(roomsInModel, roomsInDb, roomConfig);
        }
    }
}
