/*
 * Translates a room group property id into the matching room group type property id: name to name,
 * a group's area figure to the type's sum or total, and a group's factor to the type's average.
 * The table is built once per instance in the constructor and only read afterwards.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Rooms.Area.RoomGroups
{
    public class RoomGroupToRoomGroupTypePropertyConverter
    {
        private readonly Dictionary<string, string> mappings;

        public RoomGroupToRoomGroupTypePropertyConverter()
        {
            this.mappings = CreateMappings();
        }
        /// <summary>
        /// Returns null for an id with no mapping; a null id makes the dictionary lookup throw.
        /// </summary>
        public string GetRoomGroupTypePropertyId(string roomGroupPropertyId)
        {
            if (mappings.ContainsKey(roomGroupPropertyId))
            {
                return mappings[roomGroupPropertyId];
            }
            return null;
        }

        private Dictionary<string, string> CreateMappings()
        {
            // Dictionary.Add throws on a repeated key, so each room group id may appear only once
            // here, though several could map to the same type id.
            var m = new Dictionary<string, string>();
            m.Add(RoomGroupMapper.NamePropertyId, RoomGroupTypeMapper.NamePropertyId);
            m.Add(RoomGroupMapper.DesignedGrossAreaPropertyId, RoomGroupTypePropertyMapper.SumDesignedGrossAreaPropertyId);
            m.Add(RoomGroupPropertyMapper.AverageGrossNetFactorPropertyId, RoomGroupTypePropertyMapper.AverageGrossNetFactorPropertyId);

            m.Add(RoomGroupPropertyMapper.ComputedProgrammedGrossAreaPropertyId, RoomGroupTypePropertyMapper.TotalComputedProgrammedGrossAreaPropertyId);
            m.Add(RoomGroupPropertyMapper.ComputedFunctionalGrossAreaPropertyId, RoomGroupTypePropertyMapper.TotalComputedFunctionalGrossAreaPropertyId);

            m.Add(RoomGroupPropertyMapper.ComputedProgrammedNetAreaPropertyId, RoomGroupTypePropertyMapper.TotalComputedProgrammedNetAreaPropertyId);
            m.Add(RoomGroupPropertyMapper.ComputedDesignedNetAreaPropertyId, RoomGroupTypePropertyMapper.TotalComputedDesignedNetAreaPropertyId);
            return m;
        }
    }
}
