/*
 * Creates, saves and deletes room groups and room group types through persisters taken from the
 * factory on each call. It also reads per-group area totals and group membership for the injected
 * project. Save requires a name and gives a new group with no color one derived from that name.
 * GetRoomGroupAreas maps rows of zone_type_sums_by_id into RoomGroupAreas. GetRoomsInRoomGroups
 * loads the type's rooms with their group attribute and buckets them by group id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;

namespace Domain.Services.Rooms
{   

    internal class RoomGroupService : IRoomGroupService
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IDbItemBuilder<Room> roomBuilder;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IItemPropertyMapper<Room> propertyMapper;

        public RoomGroupService(ISqlExecuter executer, IProject project, IDbItemBuilder<Room> roomBuilder, IDbItemPersisterFactory persisterFactory, IItemPropertyMapper<Room> propertyMapper)
        {
            this.executer = executer;
            this.project = project;
            this.roomBuilder = roomBuilder;
            this.persisterFactory = persisterFactory;
            this.propertyMapper = propertyMapper;
        }

        public RoomGroup Create(string name, RoomGroupType roomGroupParent)
        {
            // The new group starts with PlannedGrossNetFactor 1 and is not stored until Save.
            return new RoomGroup
            {
                GroupType = roomGroupParent,
                Name = name,
                PlannedGrossNetFactor = decimal.One
            };
        }

        public bool Save(RoomGroup roomGroup)
        {
            
            // A null or empty name throws before anything is persisted.
            if (string.IsNullOrEmpty(roomGroup.Name))
            {
                throw new ArgumentException("RoomGroup need name");
            }

            // Only unsaved groups without a color get a generated one; saved groups keep whatever
            // color they have.
            if (string.IsNullOrEmpty(roomGroup.Color) && roomGroup.IsNew)
            {
                roomGroup.Color = GenerateRandomStringColor(roomGroup.Name);
            }
            
            return persisterFactory.Get<RoomGroup>().Save(roomGroup);
        }

        public bool Delete(RoomGroup roomGroup)
        {
            return persisterFactory.Get<RoomGroup>().Delete(roomGroup);
        }

        public RoomGroupType CreateGroupType(string name)
        {
            return new RoomGroupType { Name = name };
        }

        public bool Save(RoomGroupType roomGroupType)
        {
            return persisterFactory.Get<RoomGroupType>().Save(roomGroupType);

        }

        public bool Delete(RoomGroupType roomGroupType)
        {
            return persisterFactory.Get<RoomGroupType>().Delete(roomGroupType);
        }

        /// <summary>
        /// A fixed list of classification labels, returned by GetIfcClassications.
        /// </summary>
        private static readonly string[] IfcChoices = new[]
        {
            "Space Category (BOMA)",
            "Space Category (Owner)",
            "Space Occupant Organization Billing ID",
            "Space Occupant Organization ID",
            "Space Occupant Sub-Organization ID",
            "Space Type (Owner)"
        };

        public IEnumerable<string> GetIfcClassications()
        {
            return IfcChoices;
        }

        public IEnumerable<RoomGroupAreas> GetRoomGroupAreas(int roomGroupTypeId)
        {
            // ORDER BY 1 sorts by the function's first output column.
            const string query = @"SELECT * FROM zone_type_sums_by_id(:room_group_type_id, :project_id) ORDER BY 1;";
            var parms = new ParamDictionary {{"room_group_type_id", roomGroupTypeId}, {"project_id", project.Id}};
            var result = executer.ExecuteQuery(query, parms);
            // A failed query or an empty result both give an empty sequence.
            if (!result.Success || result.EOF)
            {
                return Enumerable.Empty<RoomGroupAreas>();
            }

            var roomGroupAreas = new List<RoomGroupAreas>();
            while (!result.EOF)
            {
                var areas = new RoomGroupAreas
                {
                    RoomGroupId = result.FieldGetIntByName("id"),
                    RoomCount = result.FieldGetIntByName("no_rooms"),
                    RoomTemplateCount = result.FieldGetIntByName("no_std_rooms"),
                    SumProgrammedNetArea = Convert.ToDecimal(result.FieldGetObjectByName("sum_programmed")),
                    SumProgrammedGrossArea = Convert.ToDecimal(result.FieldGetObjectByName("sum_programmed_gross")),
                    SumDesignedNetArea = Convert.ToDecimal(result.FieldGetObjectByName("sum_aqtual")),
                };
                roomGroupAreas.Add(areas);
                // Advances the cursor one row; without it, EOF would never be reached.
                result.Skip(1);
            }

            return roomGroupAreas;
        }


        public IEnumerable<RoomsInRoomGroup> GetRoomsInRoomGroups(RoomGroupType roomGroupType)
        {
            // The extra related property links each room to its group of this type; it is used
            // both to load the rooms and to read each room's group.
            var roomGroupDefinition = propertyMapper.GetExtraRelatedPropertyDefinition<RoomGroup>(roomGroupType.Id);

            var rooms = roomBuilder
                .Filter(RoomFilters.FilterByRoomGroupType(project.Id, roomGroupType.Id))
                .WithAttribute(roomGroupDefinition)
                .Get()
                .ToList();

            if (!rooms.Any())
            {
                return Enumerable.Empty<RoomsInRoomGroup>();
            }

            // The dictionary finds a group's bucket by id, and the list keeps groups in first-seen
            // order. For example, rooms in groups 7, 3, 7 give [7 with two rooms, 3 with one].
            var roomsDictionary = new Dictionary<int, RoomsInRoomGroup>();
            IList<RoomsInRoomGroup> result = new List<RoomsInRoomGroup>();
            foreach (var room in rooms)
            {
                var roomGroup = room.GetValue(roomGroupDefinition) as RoomGroup;

                // Any room without a group value aborts the whole call with an OrmException.
                if (roomGroup == null)
                {
                    throw new OrmException(string.Format("Could not find room group for room {0} in room group type {1}", room.RoomFunctionNumber, roomGroupType.Name));
                }
                
                if (!roomsDictionary.ContainsKey(roomGroup.Id))
                {
                    var roomsInRoomGroup = new RoomsInRoomGroup(roomGroup.Id);
                    roomsDictionary.Add(roomsInRoomGroup.RoomGroupId, roomsInRoomGroup);
                    result.Add(roomsInRoomGroup);
                    
                }

                var aroomGroup = roomsDictionary[roomGroup.Id];
                aroomGroup.AddRoom(room);
            }


            return result;
        }

        /// <summary>
        /// The Random is seeded from the name's hash, so within one process the same name always
        /// gets the same color.
        /// </summary>
        private static string GenerateRandomStringColor(string baseName)
        {
            var random = new Random(baseName.GetHashCode());
            // Next excludes its upper bound, so values run from 0 to 0xFFFFFE. For example,
            // 0x1A2B3C formats as "#FF1A2B3C".
            var intcolor = random.Next(0, 0xFFFFFF);
            return string.Format("#FF{0:X6}", intcolor);

        }
    }
}
