/*
 * A level unit that also exposes the imported rooms it contains.
 */
using System.Collections.Generic;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IImportedRoomsContainer : IImportedLevelUnit
    {
        IEnumerable<IImportedItem> ImportedRooms { get;  }
    }
}
