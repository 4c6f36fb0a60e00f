/*
 * Pairs room records from the database with the placed rooms of the Revit document. Collect loads
 * rooms with every attribute of the current room configuration and collects the Revit rooms. A
 * spatial sync manager then matches the two lists, and only the linked pairs are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Wrappers;
using Room = Domain.Room;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class RoomLinkCollector
    {
        private readonly IRevitCommandData commandData;

        public RoomLinkCollector(IRevitCommandData commandData)
        {
            this.commandData = commandData;
        }

        public IList<LinkedItemBase<RevitSpatialElement, Room>> Collect()
        {
            var roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
            // The builder adds the key (the room id) to the attributes it loads.
            var roomDbAttributes = roomConfig.AllGaltenixDbAttributes;

            var rooms = ProjectBase.CurrentInstance.RoomBuilder.GetItems(roomDbAttributes);

            // init sync manager
            var syncManager = new RevitSpatialElementSyncManager<Room>(roomConfig);

            // Rooms without a location are dropped before matching, so they are never linked.
            var allRooms = new FilteredElementCollector(commandData.Document).WherePasses(new Autodesk.Revit.DB.Architecture.RoomFilter()).ToElements()
                .Where(e => e.Location != null)
                .Cast<SpatialElement>()
                .ToList();

            var result = syncManager.SyncMatch(rooms, allRooms, commandData);
            // Only the Linked part of the sync result is returned.
            return result.Linked;
        }
    }
}
