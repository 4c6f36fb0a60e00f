/*
 * Name and number of one level reference for an imported room.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IRoomLevelImportInfo
    {
        string Name { get; }

        string Number { get; }
    }
}
