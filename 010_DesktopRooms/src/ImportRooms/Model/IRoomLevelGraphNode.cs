/*
 * Self-referencing tree node: TParentNode must itself be such a node, so the parent and the nested
 * levels share one concrete type.
 */
using System.Collections.Generic;

namespace Desktop.Rooms.ImportRooms.Model
{
    public interface IRoomLevelGraphNode<TParentNode> : IVirtualRoomLevel 
        where TParentNode : IRoomLevelGraphNode<TParentNode>
    {
        int LevelOfNesting { get; }
        TParentNode ParentLevelUnit { get; }
        IList<TParentNode> NestedLevels { get; }
    }
}
