/*
 * Models the tree of room function levels for import, mixing levels already in the database with
 * virtual levels that do not yet exist. RoomLevelsGraph builds the tree from database levels,
 * placing each level's parents first, while VirtualNodeCreator adds planned levels under nodes.
 * Each node takes its number, name, full number and import status from either its database record
 * or its virtual values. Reading RootLevelNodes strips virtual nodes out of the tree.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Infrastructure.ORM;
    using Languages;

    public class RoomLevelGraphNode : IRoomLevelGraphNode<RoomLevelGraphNode>, IVirtualRoomLevel
    {
        private readonly string virtualLevelName;
        private readonly string virtualLevelNumber;

        /// <summary>
        /// Virtual node: number and name are stored locally, and the node reports IsVirtualNode
        /// until SetExistingLevelInfo attaches a database record.
        /// </summary>
        public RoomLevelGraphNode(string levelName, string levelNumber, RoomLevelGraphNode parentLevel = null)
            : this(parentLevel)
        {
            this.virtualLevelName = levelName;
            this.virtualLevelNumber = levelNumber;
            this.IsVirtualNode = true;
        }

        public RoomLevelGraphNode(RoomLevel roomLevelInDb, RoomLevelGraphNode parentLevel = null) : this(parentLevel)
        {
            this.SetExistingLevelInfo(roomLevelInDb);
        }

        /// <summary>
        /// Shared setup: a node registers itself in its parent's NestedLevels and sits one nesting
        /// level below it, with roots at 0.
        /// </summary>
        private RoomLevelGraphNode(RoomLevelGraphNode parentLevel = null)
        {
            this.NestedLevels = new List<RoomLevelGraphNode>();
            this.LevelOfNesting = 0;

            if (parentLevel != null)
            {
                parentLevel.NestedLevels.Add(this);
                this.LevelOfNesting = parentLevel.LevelOfNesting + 1;
            }

            this.ParentLevelUnit = parentLevel;
        }

        /// <summary>
        /// Null for virtual nodes, so id lookups never match them.
        /// </summary>
        public int? Id
        {
            get { return this.RoomLevelInDb?.Id; }
        }

        public RoomLevel RoomLevelInDb { get; private set; }

        public int LevelOfNesting { get; private set; }

        public RoomLevelGraphNode ParentLevelUnit { get; private set; }

        public IList<RoomLevelGraphNode> NestedLevels { get; private set; }

        public string No
        {
            get
            {
                return this.RoomLevelInDb == null ? this.virtualLevelNumber : this.RoomLevelInDb.Number;
            }
        }

        public string Name
        {
            get { return this.RoomLevelInDb == null ? this.virtualLevelName : this.RoomLevelInDb.Name; }
        }

        /// <summary>
        /// Virtual nodes build a dotted path from their parent, so virtual 3 under a parent with
        /// full number 1.2 gives 1.2.3; existing nodes use the stored FullNumber.
        /// </summary>
        public string FullNo
        {
            get
            {
                if (this.RoomLevelInDb == null)
                {
                    return this.ParentLevelUnit == null ? this.virtualLevelNumber : this.ParentLevelUnit.FullNo + "." + this.virtualLevelNumber;
                }
                else
                {
                    return this.RoomLevelInDb.FullNumber;
                }
            }
        }

        public bool HasRooms
        {
            get
            {
                // The room count comes from the level's room-count attribute; a virtual node has
                // no record and reports no rooms.
                if (this.RoomLevelInDb != null)
                {
                    var value = this.RoomLevelInDb.GetAttribute(new RoomLevelMapper().GetRoomCountAttributeDefinition()).Value;
                    int count = Convert.ToInt32(value);
                    return !count.Equals(0);
                }

                return false;
            }
        }

        public bool HasSubLevels
        {
            get
            {
                return this.NestedLevels.Any();
            }
        }

        public string ImportStatusDescription
        {
            get
            {
                // Checks run in priority order, so a blocked node reports that even if it also has
                // sub-levels or is virtual.
                if (!this.CanBeCreated)
                {
                    return Languages.Language.GetLang("LANG_CANNOT_BE_CREATED_PARENT_LEVEL_CONTAINS_ROOMS");
                }

                if (this.HasSubLevels)
                {
                    return Languages.Language.GetLang("LANG_HAS_SUB_LEVELS_ROOMS_CANNOT_BE_IMPORTED");
                }

                if (this.IsVirtualNode)
                {
                    return Languages.Language.GetLang("LANG_WILL_BE_CREATED");
                }

                return string.Empty;
            }
        }

        public bool CanBeCreated
        {
            get
            {
                // The flag is true when any of the parent's children, this node included, is an
                // existing level; only when all of them are virtual does the parent's room count
                // decide.
                if (this.ParentLevelUnit != null)
                {
                    bool parentIsVirtual = this.ParentLevelUnit.NestedLevels.Any(siblingNode => !siblingNode.IsVirtualNode);
                    return parentIsVirtual ? true : !this.ParentLevelUnit.HasRooms;                    
                }

                return true;
            }
        }

        public bool IsVirtualNode { get; private set; }

        /// <summary>
        /// Switches a node to existing, after which No, Name and FullNo come from the record
        /// instead of the virtual values.
        /// </summary>
        public void SetExistingLevelInfo(RoomLevel roomLevelInDb)
        {
            this.RoomLevelInDb = roomLevelInDb;
            this.IsVirtualNode = false;
        }

        public override string ToString()
        {
            // The status suffix in parentheses appears only when ImportStatusDescription is not
            // blank.
            return string.Format($"{Language.GetLang("LANG_STOREY")}: " + "\"{0} - {1}\" {2}, {3}{4}", 
                this.FullNo,
                this.Name,
                this.HasRooms ? Language.GetLang("LANG_WITH_ROOMS") : Language.GetLang("LANG_WITHOUT_ROOMS"),
                this.HasSubLevels ? Language.GetLang("LANG_WITH_SUBLEVELS") : Language.GetLang("LANG_WITHOUT_SUBLEVELS"),
                !string.IsNullOrWhiteSpace(this.ImportStatusDescription) ? " (" + this.ImportStatusDescription + ")" : string.Empty);
        }
    }

    public class RoomLevelsGraph
    {
        private readonly List<RoomLevelGraphNode> rootNodes;

        public RoomLevelsGraph(IEnumerable<RoomLevel> allRoomLevels)
        {
            this.rootNodes = new List<RoomLevelGraphNode>();

            // Every level is placed, and the full list is kept so that a level's parent can be
            // looked up by ParentId.
            var roomLevelsList = allRoomLevels as List<RoomLevel> ?? allRoomLevels.ToList();
            roomLevelsList.ForEach(l => this.PlaceLevelNodeOnGraph(l, roomLevelsList));
        }

        public IEnumerable<RoomLevelGraphNode> RootLevelNodes
        {
            get
            {
                // Reading this property removes virtual nodes from the stored tree, so virtual
                // nodes added before the read are gone afterwards.
                this.CleanSubTrees(this.rootNodes);
                return this.rootNodes;
            }
        }

        /// <summary>
        /// Depth-first search through all roots and their descendants, returning the first node
        /// whose Id matches, or null.
        /// </summary>
        private static RoomLevelGraphNode GetExistingNode(int id, IEnumerable<RoomLevelGraphNode> rootNodes)
        {
            foreach (var graphNode in rootNodes)
            {
                if (id.Equals(graphNode.Id))
                {
                    return graphNode;
                }

                var sublevel = GetExistingNode(id, graphNode.NestedLevels);
                if (sublevel != null)
                {
                    return sublevel;
                }
            }

            return null;
        }

        private void CleanSubTrees(IList<RoomLevelGraphNode> allRootNodes)
        {
            // Walks backwards so RemoveAt does not shift nodes not yet visited; children are
            // cleaned before their parent is judged.
            for (int indexOfNode = allRootNodes.Count - 1; indexOfNode >= 0; indexOfNode--)
            {
                var rootNode = allRootNodes[indexOfNode];
                if (rootNode != null)
                {
                    this.CleanSubTrees(rootNode.NestedLevels);
                }

                // Removing a virtual node also drops its whole remaining subtree.
                if (rootNode == null || (rootNode.IsVirtualNode))
                {
                    allRootNodes.RemoveAt(indexOfNode);
                }
            }
        }

        private RoomLevelGraphNode PlaceLevelNodeOnGraph(RoomLevel roomLevelToPlace, IEnumerable<RoomLevel> allRoomLevels)
        {
            // Already placed, for example as the parent of a level handled earlier, so the same
            // node is reused.
            var existingNode = GetExistingNode(roomLevelToPlace.Id, this.rootNodes);

            if (existingNode != null)
            {
                return existingNode;
            }

            if (!roomLevelToPlace.ParentId.HasValue)
            {
                existingNode = new RoomLevelGraphNode(roomLevelToPlace);
                this.rootNodes.Add(existingNode);
                return existingNode;
            }
            
            var roomLevelsCollection = allRoomLevels as IList<RoomLevel> ?? allRoomLevels.ToList();
            // SingleOrDefault throws if two levels share the parent's Id.
            var parentNode = roomLevelsCollection.SingleOrDefault(node => node.Id == roomLevelToPlace.ParentId);
            if (parentNode == null)
            {
                throw new NotSupportedException($"A parent level for \"{roomLevelToPlace.FullNumber}\" has not been found in the room function structure. Make sure that the entire room function structure is loaded from a database.");
            }

            // The parent is placed first, recursively up to a root, so the new node can attach to
            // its graph node.
            RoomLevelGraphNode parentGraphNode = this.PlaceLevelNodeOnGraph(parentNode, roomLevelsCollection);
            existingNode = new RoomLevelGraphNode(roomLevelToPlace, parentGraphNode);
            return existingNode;
        }
    }

    public class VirtualNodeCreator : IVirtualNodeCreator<RoomLevelGraphNode>
    {
        public RoomLevelGraphNode Create(string levelNumber, string levelName, RoomLevelGraphNode parentLevel)
        {
            // The arguments are passed in the constructor's name-then-number order.
            return new RoomLevelGraphNode(levelName, levelNumber, parentLevel);
        }
    }
}
