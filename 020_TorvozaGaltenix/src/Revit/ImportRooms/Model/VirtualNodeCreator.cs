/*
 * Builds virtual graph nodes, passing the name and number in the order that the node constructor
 * expects.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class VirtualNodeCreator : IVirtualNodeCreator<RoomLevelGraphNode>
    {
        public RoomLevelGraphNode Create(string levelNumber, string levelName, RoomLevelGraphNode parentLevel)
        {
            return new RoomLevelGraphNode(levelName, levelNumber, parentLevel);
        }
    }
}
