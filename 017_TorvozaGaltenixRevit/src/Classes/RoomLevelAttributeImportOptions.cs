/*
 * Chooses how a room's level attribute text is parsed: number, name, or both.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public enum RoomLevelAttributeImportOptions
    {
        NUMBER_ONLY,NAME_ONLY,NUMBER_AND_NAME
    }
}
