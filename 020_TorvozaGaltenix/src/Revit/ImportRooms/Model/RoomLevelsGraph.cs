/*
 * Builds a tree of backed RoomLevelGraphNode objects from a flat list of database room levels,
 * linking each level to its parent through ParentId. Each level is placed by first placing its
 * parent recursively, and a lookup over the existing tree stops any level from being created
 * twice. Reading RootLevelNodes prunes every virtual node, with its subtree, from the stored roots
 * on every read, so the roots list changes as it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class RoomLevelsGraph
    {
        private readonly List<RoomLevelGraphNode> rootNodes;

        public RoomLevelsGraph(IEnumerable<RoomLevel> allRoomLevels)
        {
            rootNodes = new List<RoomLevelGraphNode>();
            // Materialised once, so that each recursive parent lookup searches the same list.
            var roomLevelsList = allRoomLevels as List<RoomLevel> ?? allRoomLevels.ToList();
            roomLevelsList.ForEach(l =>
            {
                // The returned node is not needed here, because the constructor has already
                // attached it to its parent or the root list.
                PlaceLevelNodeOnGraph(l, roomLevelsList);
            });
        }

        public IEnumerable<RoomLevelGraphNode> RootLevelNodes
        {
            get
            {
                // The pruning mutates rootNodes on each read.
                CleanSubTrees(rootNodes);
                return rootNodes;
            }
        }

        /// <summary>
        /// Removes virtual nodes that were created during the graph traverse operations,
        /// but turned out with having rooms imported later-on. All those started with a virtual node
        /// should be removed form the final result.
        /// </summary>
        private void CleanSubTrees(IList<RoomLevelGraphNode> allRootNodes)
        {
            // Iterating backwards lets RemoveAt run without skipping entries. Children are cleaned
            // before their parent is judged, and removing a virtual node drops its whole subtree.
            for (var counter = allRootNodes.Count - 1; counter >= 0; counter--)
            {
                RoomLevelGraphNode currentRootNode = allRootNodes[counter];
                if (currentRootNode != null)
                {
                    CleanSubTrees(currentRootNode.NestedLevels);
                }
                if (currentRootNode == null || currentRootNode.IsVirtualNode)
                {
                    allRootNodes.RemoveAt(counter);
                }
            }
        }

        private RoomLevelGraphNode PlaceLevelNodeOnGraph(RoomLevel roomLevelToPlace, IEnumerable<RoomLevel> allRoomLevels)
        {
            // A level may already be placed as the parent of an earlier child. Returning that node
            // keeps each level unique in the tree.
            var node = GetExistingNode(roomLevelToPlace.Id, rootNodes);

            if (node != null) { return node; }
            if (roomLevelToPlace.ParentId == null)
            {
                node = new RoomLevelGraphNode(roomLevelToPlace);
                rootNodes.Add(node);
                return node;
            }

            var allRoomLevelsList = allRoomLevels as IList<RoomLevel> ?? allRoomLevels.ToList();
            // SingleOrDefault throws if two levels share the parent's Id.
            var parentLevelDb = allRoomLevelsList.SingleOrDefault(level => level.Id == roomLevelToPlace.ParentId);
            if (parentLevelDb == null)
            {
                throw new ApplicationException(string.Format("A parent level for \"{0}\" has not been found in the room function structure. Make sure that the entire room function structure is loaded from a database.", roomLevelToPlace.FullNumber));
            }
            var parentNode = PlaceLevelNodeOnGraph(parentLevelDb, allRoomLevelsList);
            // The constructor adds the node to parentNode.NestedLevels, so only roots need an
            // explicit Add.
            node = new RoomLevelGraphNode(roomLevelToPlace, parentNode);
            return node;
        }

        private static RoomLevelGraphNode GetExistingNode(int id, IEnumerable<RoomLevelGraphNode> rootNodes)
        {
            foreach (var node in rootNodes)
            {
                // This is a depth-first search of the whole tree, and a virtual node's null Id
                // never equals an int.
                if (id.Equals(node.Id))
                {
                    return node;
                }
                var nestedLevelFindResult = GetExistingNode(id, node.NestedLevels);
                if (nestedLevelFindResult != null)
                {
                    return nestedLevelFindResult;
                }
            }
            return null;
        }
    }
}
