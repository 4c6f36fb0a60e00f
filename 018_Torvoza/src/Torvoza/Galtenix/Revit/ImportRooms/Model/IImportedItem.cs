/*
 * An imported room-like item with a name, a number and its list of level references.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IImportedItem
    {
        string Name { get; }
        string Number { get; }

        IList<IRoomLevelImportInfo> LevelReferences { get; }
    }
}
