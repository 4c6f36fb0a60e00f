using System.Collections.Generic;
using System.Linq;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Planned;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // The plug-ins' room step: planned occurrences find their room, and model rooms
    // and spaces the planned room their key links them to (045 PlannedRoomsRepository over its
    // cache, as ScopeModule binds it). The loader stands for the database.
    public class RoomLinkTests
    {
        private sealed class Database : IPlannedRoomsLoader<PlannedRoomContainer>
        {
            public readonly List<PlannedRoomContainer> Rooms = new List<PlannedRoomContainer>();
            public readonly List<string> Calls = new List<string>();

            public IEnumerable<PlannedRoomContainer> LoadBy(IEnumerable<PlannedRoomExtId> ids)
            {
                Calls.Add("ids " + string.Join(",", ids.Select(x => (int)x)));
                return Rooms.Where(r => ids.Contains(r.ExtID)).ToList();
            }

            public IEnumerable<PlannedRoomContainer> LoadLinkedToRooms(IEnumerable<RoomKey> keys)
            {
                Calls.Add("room keys " + string.Join(",", keys.Select(k => k.Value)));
                return Rooms.Where(r => keys.Any(k => k.Equals(r.RoomKey))).ToList();
            }

            public IEnumerable<PlannedRoomContainer> LoadLinkedToSpaces(IEnumerable<RoomKey> keys)
            {
                Calls.Add("space keys " + string.Join(",", keys.Select(k => k.Value)));
                return Rooms.Where(r => keys.Any(k => k.Equals(r.SpaceKey))).ToList();
            }
        }

        private readonly Database database = new Database();
        private readonly PlannedRoomsRepository<PlannedRoomContainer> rooms;

        public RoomLinkTests()
        {
            database.Rooms.Add(new PlannedRoomContainer { ExtID = 5, RoomKey = new PlannedRoomKey("101"), SpaceKey = new PlannedRoomKey("S-101"), Description = "101 Office" });
            database.Rooms.Add(new PlannedRoomContainer { ExtID = 6, RoomKey = new PlannedRoomKey("102"), SpaceKey = new PlannedRoomKey("S-102"), Description = "102 Store" });

            var roomOfOccurrence = new Dictionary<string, PlannedRoomExtId> { ["7"] = 5, ["8"] = PlannedRoomExtId.Empty, ["9"] = 6 };
            var modelRoomKeys = new Dictionary<string, ModelledRoomKey> { ["r1"] = new ModelledRoomKey("101"), ["r2"] = ModelledRoomKey.Empty, ["r3"] = new ModelledRoomKey("999") };
            var modelSpaceKeys = new Dictionary<string, ModelledRoomKey> { ["s1"] = new ModelledRoomKey("s-102") };
            rooms = new PlannedRoomsRepository<PlannedRoomContainer>(new PlannedRoomsCache<PlannedRoomContainer>(), database,
                o => roomOfOccurrence[o.Value], r => modelRoomKeys[r.Value], s => modelSpaceKeys[s.Value], c => null);
        }

        [Fact]
        public void Occurrences_rooms_and_spaces_find_their_planned_room_and_say_why_when_none()
        {
            var ofOccurrences = rooms.GetRelatedTo(new PlannedOccurrenceId[] { "7", "8", "9" }).ToList();
            Assert.Equal(new[] { "101 Office", "Not in Room", "102 Store" }, ofOccurrences.Select(x => x.Item.Description));
            Assert.Equal(new List<RequestStatus> { RequestStatus.Existing, RequestStatus.Missing, RequestStatus.Existing }, ofOccurrences.Select(x => x.Item.Status).ToList());

            // r1's room is cached by now; an empty key is not linked, a key no room has is unknown.
            var ofRooms = rooms.GetLinkedTo(new ModelledRoomId[] { "r1", "r2", "r3" }).ToList();
            Assert.Equal(new[] { "101 Office", "Not linked", "(???)" }, ofRooms.Select(x => x.Item.Description));
            Assert.Equal(ofOccurrences[0].Item.Id, ofRooms[0].Item.Id);
            Assert.True(ofRooms[1].Item.IsEmpty() && ofRooms[2].Item.IsEmpty());

            // A space links on the room's space key, compared without case.
            var ofSpaces = rooms.GetLinkedTo(new ModelledSpaceId[] { "s1" }).Single();
            Assert.Equal(ofOccurrences[2].Item.Id, ofSpaces.Item.Id);

            // Only what the cache does not hold goes to the database, empty ids and keys never.
            Assert.Equal(new[] { "ids 5,6", "room keys 999" }, database.Calls);
            Assert.Equal(new PlannedRoomKey("102"), rooms.ResolveToKey(ofSpaces.Item.Id).Item1);
        }
    }
}
