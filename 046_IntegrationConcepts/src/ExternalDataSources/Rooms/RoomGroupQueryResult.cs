/*
 * Carries a room group with a summed space area and a count of matching spaces, which callers set
 * after construction.
 */
using Domain;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public class RoomGroupQueryResult
    {
        public RoomGroupQueryResult(Domain.RoomGroup roomGroup)
        {
            this.RoomGroup = roomGroup;
        }

        public RoomGroup RoomGroup { get; }

        public ElementValue SumSpaceArea { get; set; }

        public int MatchingSpaceCount { get; set; }
    }
}
