/// <summary>
/// What a finishes (room surface treatment) window shows: a room's finishes, a standard room's, or
/// a room template's (RoomManager.GetFinishesWindowMode picks it from the room).
/// </summary>
public enum FinishesWindowMode
{
    Room,
    StandardRoom,
    Template
}
