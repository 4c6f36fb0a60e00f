namespace Domain.Services.ChangeLists
{
    /// <summary>
    /// Areas that can be logged into a change list; each maps to its own preference name.
    /// </summary>
    public enum ChangeListType
    {
        Equipment = 0,
        RoomCore = 1,
        RDS = 2,
        Article = 3,
        OccurrenceData = 4,
        // The name the room sync of the Revit plug-in uses for the room list:
        Rooms = RoomCore,
        SYNC = RoomCore,
        // The names the desktop handlers use: room edits and their data sheets, item structure
        // (items, sub-items, products), occurrences placed in rooms and the equipment list's actions.
        Document = RoomCore,
        DocumentRds = RDS,
        Structures = Article,
        Occurrences = Equipment,
        PerformedAction = Equipment
    }
}
