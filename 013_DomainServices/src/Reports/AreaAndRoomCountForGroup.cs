/*
 * Holds one grouped report row: the group within a grouping, its programmed area total, room count
 * and color.
 */
namespace Domain.Services.Reports
{
    public class AreaAndRoomCountForGroup
    {
        public string Grouping { get; internal set; }

        public string Group { get; internal set; }

        public decimal ProgrammedSumOfArea { get; internal set; }

        public int NumberOfRooms { get; internal set; }

        public string Color { get; internal set; }
    }
}
