/*
 * Describes an imported room by its name, its number and a mutable list of level references.
 */
using System.Collections.Generic;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IImportedItem
    {
        string Name { get; }
       
        string Number { get; }
        
        IList<IRoomLevelImportInfo> LevelReferences { get; }
    }
}
