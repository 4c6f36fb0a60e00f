/*
 * Holds one room level together with the summed space area and matching space count, both filled
 * in after construction.
 */
using Domain;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public class RoomLevelQueryResult
    {
        public RoomLevelQueryResult(RoomLevel roomLevel)
        {
            RoomLevel = roomLevel;
        }

        public RoomLevel RoomLevel { get; }
        public ElementValue SumSpaceArea { get; set; }
        public int MatchingSpaceCount { get; set; }
    }
}
