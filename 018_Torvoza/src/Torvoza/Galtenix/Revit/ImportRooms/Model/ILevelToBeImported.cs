/*
 * Pairs a level graph node with the rooms to be imported on it.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface ILevelToBeImported
    {
        RoomLevelGraphNode LevelDefinition { get; }

        IEnumerable<ImportRoom> RoomsToBeImported { get; }
    }
}
