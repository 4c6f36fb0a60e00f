/// <summary>
/// The room name editor's pane of the rooms that use the chosen name (held nowhere; its VO Init is
/// lost): the room list window the editor fills with the name's occurrences and reads the
/// selection from.
/// </summary>
public class RoomNameOccurrenceListWindow : RoomItemListWindow
{
}
