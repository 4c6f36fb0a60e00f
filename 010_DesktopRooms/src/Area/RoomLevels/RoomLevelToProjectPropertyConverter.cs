/*
 * Maps a room level property id to the project property id that holds the matching figure at
 * project level. Exact ids are checked first, in a fixed chain of ordinal comparisons. Ids
 * carrying the per-depth area or room measurement prefixes then pass through unchanged, and
 * anything else yields null.
 */
using System;
using Domain;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class RoomLevelToProjectPropertyConverter
    {
        /// <summary>
        /// Depth position appended to the per-depth project prefixes for gross and designed gross
        /// area.
        /// </summary>
        private readonly int mainRoomFunctionStructureNamePosition;

        public RoomLevelToProjectPropertyConverter(int mainRoomFunctionStructureNamePosition)
        {
            this.mainRoomFunctionStructureNamePosition = mainRoomFunctionStructureNamePosition;
        }
        /// <summary>
        /// roomLevelPropertyId must not be null, since the first comparison calls Equals on it.
        /// </summary>
        public string GetProjectPropertyId(string roomLevelPropertyId)
        {
            if (roomLevelPropertyId.Equals(RoomLevelMapper.NamePropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityMapper.NamePropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.ProjectIdPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityMapper.IdPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.GrossAreaPropertyId, StringComparison.Ordinal))
            {
                // The level's gross area becomes the planned gross area of one depth, for example
                // the prefix followed by 2 when the position is 2.
                return string.Format("{0}{1}", ProjectEntityPropertyMapper.PlannedGrossAreaPerDepthPropertyIdPrefix, mainRoomFunctionStructureNamePosition);
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.NetAreaPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.SumRoomLevelPlannedNetArea;
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.GrossNetFactorPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityMapper.RoomLevelGrossNetFactorPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.GrossNetFactorAsPercentPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityMapper.RoomLevelGrossNetFactorAsPercentPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelMapper.DesignedGrossAreaPropertyId, StringComparison.Ordinal))
            {
                // Designed gross area is mapped the same way, to the designed per-depth id at the
                // configured position.
                return string.Format("{0}{1}", ProjectEntityPropertyMapper.DesignedGrossAreaPerDepthPropertyIdPrefix, mainRoomFunctionStructureNamePosition);
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.NoRoomsPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.NoRoomsPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.SumRoomProgrammedNetAreaPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.SumRoomProgrammedNetAreaPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.SumRoomProgrammedGrossAreaPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.SumRoomProgrammedGrossAreaPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.SumRoomDesignedNetAreaPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.SumRoomDesignedNetAreaPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.DiffDesignedNetProgrammedNetPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.DiffDesignedNetProgrammedNetPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.DiffDesignedGrossProgrammedGrossPropertyId, StringComparison.Ordinal))
            {
                return ProjectEntityPropertyMapper.DiffDesignedGrossProgrammedGrossPropertyId;
            }
            if (roomLevelPropertyId.Equals(RoomLevelPropertyMapper.DesignedGrossNetFactorPropertyId, StringComparison.Ordinal))
            {
                // Here the level's designed factor maps to the project's average designed factor,
                // not to a same-named id.
                return ProjectEntityPropertyMapper.AverageDesignedGrossNetFactorPropertyId;
            }
            // Prefix checks come after the exact matches, and these prefixes already belong to
            // project properties, so such ids are returned as they are.
            if (roomLevelPropertyId.StartsWith(ProjectEntityPropertyMapper.PlannedGrossAreaPerDepthPropertyIdPrefix, StringComparison.Ordinal))
            {
                return roomLevelPropertyId;
            }
            if (roomLevelPropertyId.StartsWith(ProjectEntityPropertyMapper.DesignedGrossAreaPerDepthPropertyIdPrefix, StringComparison.Ordinal))
            {
                return roomLevelPropertyId;
            }
            if (roomLevelPropertyId.StartsWith(ProjectEntityPropertyMapper.RoomMeasurementPrefix, StringComparison.Ordinal))
            {
                return roomLevelPropertyId;
            }
            // Ids with no project counterpart return null.
            return null;
        }
    }
}
