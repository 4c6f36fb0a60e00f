/*
 * Describes an imported level unit by its name and number, linked to a parent unit.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IImportedLevelUnit
    {
        string Name { get; }

        string Number { get; }

        IImportedLevelUnit ParentLevelUnit { get; }
    }
}
