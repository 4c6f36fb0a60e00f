/*
 * A node in a room level tree, parameterised by its own node type so that parent and children
 * share that type. It gives the nesting depth, the parent and the nested levels.
 */
using Integration.Concepts;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IRoomLevelGraphNode<TParentNode> : IVirtualRoomLevel where TParentNode : IRoomLevelGraphNode<TParentNode>
        
    {
        int LevelOfNesting { get; }

        TParentNode ParentLevelUnit { get; }

        IList<TParentNode> NestedLevels { get; }
    }
}
