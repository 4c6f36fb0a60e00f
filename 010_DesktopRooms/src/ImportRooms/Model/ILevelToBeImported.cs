/*
 * Pairs a room level graph node definition with the import rooms listed for that level.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface ILevelToBeImported
    {
        RoomLevelGraphNode LevelDefinition { get; }
        IEnumerable<ImportRoom> RoomsToBeImported { get; }
    }
}
