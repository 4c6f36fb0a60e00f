/*
 * A named, numbered level unit with a parent level unit.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IImportedLevelUnit
    {
        string Name { get; }

        string Number { get; }

        IImportedLevelUnit ParentLevelUnit { get; }
    }
}
