/*
 * Reads, copies and moves rooms. Reads go through the shared IDbItemBuilder<Room>. Every copy
 * overload feeds a private method that calls the database's copy_rooms function and returns the
 * new room ids. A move is a single UPDATE statement. RoomsInRoomGroup holds a room group id
 * together with the rooms added to it.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using Infrastructure.ORM.Filter;

namespace Domain.Services.Rooms
{
    internal sealed class RoomService : IRoomService
    {
        private readonly ISqlExecuter executer;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IDbItemBuilder<Room> roomReader;

        public RoomService(ISqlExecuter executer, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilder<Room> roomReader)
        {
            this.executer = executer;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.roomReader = roomReader;
        }

        public Room Get(int roomId)
        {
            return Get(roomId, true);
        }

        public Room Get(int roomId, bool useMapperDefaultFilter)
        {
            // This setting is stored on the shared reader and stays in effect for later calls.
            // Get(int) always sets it to true.
            roomReader.UseMapperDefaultFilter = useMapperDefaultFilter;
            return roomReader.GetItem(roomId);
        }

        public string ReloadRDSStatus(Room room)
        {
            // Reloads only the RDS status attribute instead of the whole room, then returns its
            // string value.
            var attributeDefinition = (DbAttributeDefinition)itemPropertyMapperFactory.Get<Room>()
                                                        .GetPropertyRecursiveById(RoomPropertyMapperIds.RdsStatus);

            roomReader.Reload(room, new DbAttributeDefinition[] { (attributeDefinition) });

            return room.GetAttribute(attributeDefinition).StrValue;
        }

        public IEnumerable<int> Copy(IEnumerable<int> fromRoomIds, int toRoomLevelId, bool mark, string reason, bool keepRunNo)
        {
            // Convenience overloads pass defaults to the private Copy: one copy each, and
            // keepRunNo false unless given.
            return Copy(fromRoomIds, toRoomLevelId, mark, reason, keepRunNo, 1);
        }

        public IEnumerable<int> Copy(IEnumerable<int> fromRoomIds, int toRoomLevelId, bool mark, string reason)
        {
            return Copy(fromRoomIds, toRoomLevelId, mark, reason, false, 1);
        }

        public IEnumerable<int> Copy(IEnumerable<int> fromRoomIds, int toRoomLevelId, int count)
        {
            return Copy(fromRoomIds, toRoomLevelId, false, string.Empty, false, count);
        }

        public IEnumerable<Room> Copy(IEnumerable<Room> fromRooms, RoomLevel toRoomLevel, int count)
        {
            var copiedRoomIds = Copy(fromRooms.Select(room => room.Id), toRoomLevel.Id, count).AsList();
            // When no copies were made, an empty list is returned without querying for rooms.
            if (!copiedRoomIds.Any())
            {
                return new List<Room>();
            }

            return roomReader.Filter(f => f.Where(r => r.Id).In(copiedRoomIds)).Get();
        }

        public int Copy(int fromRoomId, int toRoomLevelId)
        {
            // A failed copy returns an empty list, and First on an empty list throws
            // InvalidOperationException.
            return Copy(new List<int> {fromRoomId}, toRoomLevelId, false, string.Empty, false, 1).First();
        }

        public bool Move(IEnumerable<int> fromRoomIds, int toRoomLevelId)
        {
            // Moving clears each room's no column and passes the id collection as one bound
            // argument.
            return executer.Query("UPDATE room SET level=:roomLevelId, no=NULL WHERE id = ANY :fromRoomIds;")
                .Arg("roomLevelId", toRoomLevelId)
                .Arg("fromRoomIds", fromRoomIds)
                .ExecuteNonQuery();
        }

        private IEnumerable<int> Copy(IEnumerable<int> fromRoomIds, int toRoomLevelId, bool mark, string reason, bool keepRunNo, int nrOfCopies)
        {
            // The ids are inlined as an int4 array literal, so ids 3 and 8 give '{3,8}'::int4[].
            // The other values are bound parameters.
            var roomIdsArray = "'{" + string.Join(",", fromRoomIds) + "}'::int4[]";
            var builder = executer.Query("SELECT copy_rooms(" + roomIdsArray + ", :new_level, :mark, :reason, :keepRunNo, :nrOfCopies);")
                .Arg("new_level", toRoomLevelId)
                .Arg("mark", mark)
                .Arg("reason", reason)
                .Arg("keepRunNo", keepRunNo)
                .Arg("nrOfCopies", nrOfCopies);

            var result = builder.ExecuteQuery();

            // Each cell of each result row is cast to int[], and all of them are flattened into
            // one list of new room ids. A failed query gives an empty list.
            return result.Success
                ? result.SelectMany(i => i.ItemArray.SelectMany(p => (int[])p)).ToList()
                : new List<int>();
        }
    }

    public class RoomsInRoomGroup
    {
        private readonly IList<Room> rooms;

        public RoomsInRoomGroup(int roomGroupId)
        {
            this.RoomGroupId = roomGroupId;
            this.rooms = new List<Room>();
        }

        public int RoomGroupId { get; }

        public IEnumerable<Room> Rooms
        {
            get { return this.rooms; }
        }

        public void AddRoom(Room room)
        {
            this.rooms.Add(room);
        }
    }
}
