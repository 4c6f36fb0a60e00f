/*
 * A level unit that also holds the rooms imported into it.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IImportedRoomsContainer : IImportedLevelUnit
    {
        IEnumerable<IImportedItem> ImportedRooms { get; }
    }
}
