/*
 * Finds the RoomFunctionStructureName whose Position fits a level's depth, among the names the
 * injected settings supply. The name for a level uses Depth, and the name for its children uses
 * Depth + 1. A null level is treated as the top, Position 1, in both methods. When no name has the
 * wanted position, the result is null.
 */
using System.Linq;
using Infrastructure.ORM.Property;

namespace Domain.Services.Rooms
{
    internal class RoomFunctionNameLocator : IRoomFunctionNameLocator
    {
        private readonly IRoomPropertyMapperSettings roomPropertyMapperSettings;

        public RoomFunctionNameLocator(IRoomPropertyMapperSettings roomPropertyMapperSettings)
        {
            this.roomPropertyMapperSettings = roomPropertyMapperSettings;
        }

        public RoomFunctionStructureName FindRoomLevelNameForChildLevel(RoomLevel level)
        {
            var roomLevelNames = roomPropertyMapperSettings.RoomLevelNames;
			// For example, a level at depth 2 yields the name with position 3 for its children.
			return level == null
                ? roomLevelNames.FirstOrDefault(g => g.Position == 1)
                :roomLevelNames.FirstOrDefault(g => g.Position == level.Depth + 1);
        }

        public RoomFunctionStructureName FindRoomLevelNameForLevel(RoomLevel level)
        {
            var roomLevelNames = roomPropertyMapperSettings.RoomLevelNames;
            return level == null ? roomLevelNames.FirstOrDefault(g => g.Position == 1) : roomLevelNames.FirstOrDefault(g => g.Position == level.Depth);
        }
    }
}
