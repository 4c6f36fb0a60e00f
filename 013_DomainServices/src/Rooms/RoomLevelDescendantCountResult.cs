/*
 * Holds two descendant counts for one room level: all descendants, and those with no gross/net
 * factor. All values are fixed in the constructor and read-only.
 */
namespace Domain.Services.Rooms
{
    public class RoomLevelDescendantCountResult
    {
        public RoomLevelDescendantCountResult(int roomLevelId, int allDescendantsCount, int descendantsWithNoGrossNetFactorCount)
        {
            RoomLevelId = roomLevelId;
            AllDescendantsCount = allDescendantsCount;
            DescendantsWithNoGrossNetFactorCount = descendantsWithNoGrossNetFactorCount;
        }

        public int RoomLevelId { get; }
        public int AllDescendantsCount { get; }
        public int DescendantsWithNoGrossNetFactorCount { get; }
    }
}
