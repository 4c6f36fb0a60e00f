/*
 * Creates a node of the given class type from a level number, a level name and a parent node.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IVirtualNodeCreator<TRoomLevelNode>
        where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
    {
        TRoomLevelNode Create(string levelNumber, string levelName, TRoomLevelNode parentLevel);
    }
}
