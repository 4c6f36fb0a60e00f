/// <summary>
/// An empty class with only a parameterless constructor and no members.
/// </summary>
public class RoomCoreChanged {
    public RoomCoreChanged() {
    }
}
