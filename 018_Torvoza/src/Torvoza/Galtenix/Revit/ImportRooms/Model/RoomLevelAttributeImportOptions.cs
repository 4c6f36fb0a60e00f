/*
 * Chooses number only, name only, or number and name; the values run 0, 1 and 2.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public enum RoomLevelAttributeImportOptions
    {
        NumberOnly = 0,
        NameOnly,
        NumberAndName
    }
}
