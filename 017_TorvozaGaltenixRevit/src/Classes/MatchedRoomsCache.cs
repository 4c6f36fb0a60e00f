/*
 * Pairs rooms found in the Revit model with room records from the database, and for each pair
 * gathers the occurrences stored in the database and the instances found in the model. The
 * constructor only hands the model rooms, database rooms and matching configuration to the generic
 * base. LoadContent then reads them back through the base's RoomsMatchingConfig, RoomsInDatabase
 * and RoomsInModel members.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;
    using System.Linq;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    public class MatchedRoomsCache : MatchedRoomsCache<RevitInstance, RevitSpatialElement>
    {
        public MatchedRoomsCache(IEnumerable<RevitSpatialElement> roomsInModel, IEnumerable<Room> roomsInDb, AttributeConfiguration roomMatchConfig)
            : base(roomsInModel, roomsInDb, roomMatchConfig)
        {
        }

        public override IEnumerable<MatchedRoomContent<RevitInstance, RevitSpatialElement>> LoadContent(
            AttributeConfiguration instancesConfig,
            OccurrencesInRoomProvider occurrencesInRoomProvider,
            IDependentModelItemsProvider<RevitInstance, RevitSpatialElement> instancesInRoomProvider)
        {
            // The sync manager matches database rooms against model rooms using the room
            // configuration. Only its Linked pairs are kept, so rooms without a match on the other
            // side are dropped here.
            var matchedRooms = new RevitSpatialElementSyncManager<AbstractRoom>(RoomsMatchingConfig).SyncMatch(RoomsInDatabase, RoomsInModel).Linked;

            // Each linked room costs one database query and one model lookup. A pair is left out
            // when both of its lists are empty, and ToList runs every query now rather than when
            // the result is enumerated.
            return
                matchedRooms.Select(
                    matchedRoom =>
                        new
                            {
                                matchedRoom,
                                occurrencesInRoom =
                            occurrencesInRoomProvider.GetItemsFromDb(
                                matchedRoom.GaltenixItem,
                                instancesConfig.AllGaltenixAttributes)
                            })
                    .Select(a => new { a.matchedRoom, a.occurrencesInRoom, instancesInRoom = instancesInRoomProvider.GetModelItems(a.matchedRoom.ExternalElement) })
                    .Where(a => a.occurrencesInRoom.Any() || a.instancesInRoom.Any())
                    .Select(
                        a =>
                            new MatchedRoomContent<RevitInstance, RevitSpatialElement>
                                {
                                    LinkedRoom = a.matchedRoom,
                                    InstancesInRoom = a.instancesInRoom,
                                    OccurrencesInRoom = a.occurrencesInRoom
                                }).ToList();
        }
    }
}
