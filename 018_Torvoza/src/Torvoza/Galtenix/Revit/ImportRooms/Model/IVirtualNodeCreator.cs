/*
 * Creates virtual room level nodes, of a class node type, from a level number, name and parent
 * node.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IVirtualNodeCreator<TRoomLevelNode> where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
    {
        TRoomLevelNode Create(string levelNumber, string levelName, TRoomLevelNode parentLevel);
    }
}
