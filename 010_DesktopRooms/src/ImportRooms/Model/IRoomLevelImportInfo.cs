/*
 * Identifies a level reference for import by its name and number.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IRoomLevelImportInfo
    {
        string Name { get; }
        string Number { get; }
    }
}
