/*
 * Chooses whether a level attribute supplies the number (0), the name (1) or both (2).
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    public enum RoomLevelAttributeImportOptions
    {
        NumberOnly = 0,
        NameOnly = 1,
        NumberAndName = 2
    }
}
