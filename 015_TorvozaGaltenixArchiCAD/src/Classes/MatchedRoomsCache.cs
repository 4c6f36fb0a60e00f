/*
 * Pairs zones from the model with rooms from the database using the room matching configuration.
 * For each linked pair it then collects the stored occurrences in that room and the model
 * instances inside the zone. The constructor turns both room sources into lists once. LoadContent
 * runs the match when it is called, but the provider fetches are deferred until the result is
 * enumerated, and they run again on each enumeration. Pairs that have neither occurrences nor
 * instances are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using Room = Domain.Room;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class MatchedRoomsCache : IMatchedRoomsCache<ACObjectItem, AcZoneItem>
    {
        private readonly IList<Room> roomsInDb;
        private readonly IList<AcZoneItem> roomsInModel;
        private readonly IAttributeConfigurationExtended roomsMatchingConfig;

        public MatchedRoomsCache(
            IEnumerable<AcZoneItem> roomsInModel,
            IEnumerable<Room> roomsInDb,
            IAttributeConfigurationExtended roomMatchConfig)
        {
            // All three arguments are required; null fails here, before any list is built.
            if (roomsInModel == null) { throw new ArgumentNullException(nameof(roomsInModel)); }
            if (roomsInDb == null) { throw new ArgumentNullException(nameof(roomsInDb)); }
            if (roomMatchConfig == null) { throw new ArgumentNullException(nameof(roomMatchConfig)); }

            // If the caller passes a list, that same list is kept, so the caller's later changes
            // to it show up here. Any other sequence is copied once, so it is never enumerated
            // again per call.
            this.roomsInDb = roomsInDb as IList<Room> ?? roomsInDb.ToList();
            this.roomsInModel = roomsInModel as IList<AcZoneItem> ?? roomsInModel.ToList();
            this.roomsMatchingConfig = roomMatchConfig;
        }

        public IEnumerable<MatchedRoomContent<ACObjectItem, AcZoneItem>> LoadContent(
            IStorageAnyOccurrence occurrencesInRoomProvider,
            IDependentModelItemsProvider<ACObjectItem, AcZoneItem> instancesInRoomProvider)
        {
            // Database rooms are passed first and model zones second. Only the Linked result is
            // used, so a room or zone with no counterpart never reaches the providers.
            var matchedRooms = new Matcher<AcZoneItem, AbstractRoom>(roomsMatchingConfig)
                .Match(roomsInDb, roomsInModel, false)
                .Linked
                .Select(matchedRoom =>
                {
                    // This makes one storage call per linked pair, run only when the returned
                    // sequence is enumerated.
                    var occurrencesInRoom = occurrencesInRoomProvider.FetchFromDb(matchedRoom.GaltenixItem);
                    return new
                    {
                        matchedRoom,
                        occurrencesInRoom,
                    };
                })
                .Select(a =>
                {
                    // Instances are looked up by the zone's external element. Both fetches run
                    // before the emptiness check, so a pair that is later dropped still costs two
                    // provider calls.
                    var instancesInRoom = instancesInRoomProvider.GetModelItems(a.matchedRoom.ExternalElement);

                    return new
                    {
                        a.matchedRoom,
                        a.occurrencesInRoom,
                        instancesInRoom
                    };
                });

            //filter empty matches
            var nonEmptyRooms =
                from a in matchedRooms
                where a.occurrencesInRoom.Any() || a.instancesInRoom.Any()
                select a;

            //Convert to target structure
            var result = from a in nonEmptyRooms
                         select
                            new MatchedRoomContent<ACObjectItem, AcZoneItem>
                            {
                                // The output keeps the whole match pair, not just the zone, so
                                // callers can reach both the database room and the model zone.
                                LinkedRoom = a.matchedRoom,
                                InstancesInRoom = a.instancesInRoom,
                                OccurrencesInRoom = a.occurrencesInRoom
                            };

            // The query is returned unevaluated. Enumerating it twice repeats every provider call,
            // so materialize it if the content is needed more than once.
            return result;
        }

    }
}
