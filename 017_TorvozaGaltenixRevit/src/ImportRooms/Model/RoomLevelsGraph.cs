/*
 * Builds a forest of room-level nodes from a flat list whose ParentId links each level to its
 * parent, with 0 marking a top-level level. Placing a level first places its parent chain, so
 * input order does not matter. Nodes already placed are found again by a depth-first search of the
 * forest. Reading RootLevelNodes prunes virtual and null nodes before returning the roots.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model {
    public class RoomLevelsGraph {
        private readonly List<RoomLevelGraphNode> rootNodes;

        public RoomLevelsGraph(IEnumerable<RoomLevel> allRoomLevels) {
            this.rootNodes = new List<RoomLevelGraphNode>();
            // Reuses the caller's list when it already is one, so the repeated parent lookups
            // don't re-enumerate the input.
            List<RoomLevel> roomLevelsList = (allRoomLevels as List<RoomLevel>) ?? allRoomLevels.ToList();
            roomLevelsList.ForEach(l => { PlaceLevelNodeOnGraph(l, roomLevelsList); });
        }
        public IEnumerable<RoomLevelGraphNode> RootLevelNodes {
            get {
                // Pruning changes the stored list, so the first read removes virtual nodes for
                // good.
                CleanSubTrees(rootNodes); 
                return rootNodes;
            }
        }

        private void CleanSubTrees(IList<RoomLevelGraphNode> allRootNodes) {
            // Walks backwards so RemoveAt does not shift entries not yet visited. Children are
            // cleaned before the node itself is judged, and removing a virtual node drops its
            // whole subtree.
            for (int i = allRootNodes.Count - 1; i >= 0; i--) {
                var node = allRootNodes[i];
                if (node != null) {
                    CleanSubTrees(node.NestedLevels);
                }
                if (node == null || node.IsVirtualNode) {
                    allRootNodes.RemoveAt(i);
                }
            }
        }

        private RoomLevelGraphNode PlaceLevelNodeOnGraph(RoomLevel roomLevelToPlace, IEnumerable<RoomLevel> allRoomLevels) {
            var existingNode = GetExistingNode(roomLevelToPlace.Id, rootNodes);
            if (existingNode != null) return existingNode;

            if (roomLevelToPlace.ParentId == 0) {
                existingNode = new RoomLevelGraphNode(roomLevelToPlace, null);
                rootNodes.Add(existingNode);
                return existingNode;
            }

            IList<RoomLevel> allRoomLevelsList = (allRoomLevels as IList<RoomLevel>) ?? allRoomLevels.ToList();
            // SingleOrDefault throws if two levels share the parent's Id.
            var possibleParent = allRoomLevelsList.SingleOrDefault(node => node.Id == roomLevelToPlace.ParentId);
            if (possibleParent == null) {
                throw new System.ApplicationException(
                    string.Format(
                        "A parent level for \"{0}\" has not been found in the room function structure. Make sure that the entire room function structure is loaded from a database.",
                        roomLevelToPlace.FullNo));
            }

            // Recursion climbs to a root first. For example, C with parent B, whose parent is A
            // with ParentId 0, adds A to rootNodes, then builds B under A and C under B.
            var parent = PlaceLevelNodeOnGraph(possibleParent, allRoomLevelsList);
            existingNode = new RoomLevelGraphNode(roomLevelToPlace, parent);
            return existingNode;
        }

        private static RoomLevelGraphNode GetExistingNode(int id, IEnumerable<RoomLevelGraphNode> rootNodes) {
            foreach (var node in rootNodes) {
                if (id.Equals(node.Id)) return node;
                var nodeFromDeeperLevel = GetExistingNode(id, node.NestedLevels);
                if (nodeFromDeeperLevel != null) return nodeFromDeeperLevel;
            }
            return null;
        }
    }

    public class VirtualNodeCreator : IVirtualNodeCreator<RoomLevelGraphNode> {
        public RoomLevelGraphNode Create(string levelNumber, string levelName,
            RoomLevelGraphNode parentLevel) {
            return new RoomLevelGraphNode(levelName, levelNumber, parentLevel);
        }
    }
}
