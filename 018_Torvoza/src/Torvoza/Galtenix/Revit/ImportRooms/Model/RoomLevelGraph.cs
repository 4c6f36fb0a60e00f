/*
 * Builds an in-memory tree of room function levels from database records, and lets virtual levels
 * that do not yet exist in the database sit in the same tree. RoomLevelsGraph places every
 * database level under its parent, creating parents first when needed, and exposes the roots after
 * pruning virtual nodes. RoomLevelGraphNode answers number, name and full number either from its
 * record or from virtual values, and decides whether a level may be created beneath its parent.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;

    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.ORM;

    public class RoomLevelGraphNode : IRoomLevelGraphNode<RoomLevelGraphNode>, IVirtualRoomLevel
    {
        private readonly string virtualLevelName;
        
        private readonly string virtualLevelNumber;

        /// <summary>
        /// Creates a virtual node. It has no database record, so Id is null and HasRooms is false.
        /// </summary>
        public RoomLevelGraphNode(string levelName, string levelNumber, RoomLevelGraphNode parentLevel = null) : this(parentLevel)
        {
            this.virtualLevelName = levelName;
            this.virtualLevelNumber = levelNumber;

            this.IsVirtualNode = true;
        }

        public RoomLevelGraphNode(RoomLevel roomLevelInDb, RoomLevelGraphNode parentLevel = null)
            : this(parentLevel)
        {
            this.SetExistingLevelInfo(roomLevelInDb);
        }

        /// <summary>
        /// Attaching to the parent here means every node built with a parent is already in that
        /// parent's NestedLevels; for example, a child of a root gets nesting 1 and its child gets
        /// 2.
        /// </summary>
        private RoomLevelGraphNode(RoomLevelGraphNode parentLevel = null)
        {
            this.NestedLevels = new List<RoomLevelGraphNode>();

            /* 
             * This node is a root level node and it does not belong to any other root level node.
             * Thus this node has no relationship with any other root nodes.
             * A level of nesting is 0.
             */
            this.LevelOfNesting = 0;

            if (parentLevel != null)
            {
                // This node belongs to the parent node and needs to be placed to the list of child nodes of the parent node.
                parentLevel.NestedLevels.Add(this);

                this.LevelOfNesting = parentLevel.LevelOfNesting + 1;
            }

            this.ParentLevelUnit = parentLevel;
        }

        /// <summary>
        /// Turns the node into a database-backed one, so from then on No, Name and FullNo come from
        /// the record instead of the virtual values.
        /// </summary>
        public void SetExistingLevelInfo([NotNull] RoomLevel roomLevelInDb)
        {
            this.RoomLevelInDb = roomLevelInDb;
            this.IsVirtualNode = false;
        }

        public int? Id
        {
            get
            {
                return this.RoomLevelInDb == null ? (int?)null : this.RoomLevelInDb.Id;
            }
        }

        public RoomLevel RoomLevelInDb { get; private set; }

        public int LevelOfNesting { get; private set; }

        public RoomLevelGraphNode ParentLevelUnit { get; private set; }

        public IList<RoomLevelGraphNode> NestedLevels { get; private set; }

        public string No
        {
            get
            {
                return this.RoomLevelInDb == null ? this.virtualLevelNumber : this.RoomLevelInDb.GetValue("no").ToString();
            }
        }

        public string Name
        {
            get
            {
                return this.RoomLevelInDb == null ? this.virtualLevelName : this.RoomLevelInDb.Name;
            }
        }

        public string FullNo
        {
            get
            {
                // A virtual number is joined to the parent's full number; for example, parent "01"
                // and virtual "03" give "01.03". A virtual root uses its own number alone.
                return this.RoomLevelInDb == null
                    ? (this.ParentLevelUnit == null ? this.virtualLevelNumber : this.ParentLevelUnit.FullNo + "." + this.virtualLevelNumber)
                    : this.RoomLevelInDb.FullNo;
            }
        }

        public bool HasRooms
        {
            get
            {
                // True only for a database level whose "no_rooms" attribute converts to a nonzero
                // integer.
                return this.RoomLevelInDb != null && (Convert.ToInt32(this.RoomLevelInDb.GetAttribute("no_rooms").Value)).Equals(0) == false;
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
                // The checks run in priority order: blocked creation first, then sub-levels, then
                // virtual. An existing level that passes all of them has no status text.
                if (!this.CanBeCreated)
                {
                    return Language.GetLang("LANG_CANNOT_BE_CREATED_PARENT_LEVEL_CONTAINS_ROOMS");
                }
                
                return this.HasSubLevels ? Language.GetLang("LANG_HAS_SUB_LEVELS_ROOMS_CANNOT_BE_IMPORTED") : (this.IsVirtualNode ? Language.GetLang("LANG_WILL_BE_CREATED") : string.Empty);
            }
        }

        public bool CanBeCreated
        {
            get
            {
                // A root can always be created. Under a parent, no child of that parent (this node
                // included) may come from the database, and the parent must hold no rooms.
                return this.ParentLevelUnit == null || (this.ParentLevelUnit.NestedLevels.Any(siblingNode => siblingNode.IsVirtualNode == false) == false && this.ParentLevelUnit.HasRooms == false);
            }
        }

        public bool IsVirtualNode { get; private set; }

        public override string ToString()
        {
            return string.Format(
                Language.GetLang("LANG_STOREY") + ": \"{0} - {1}\" {2}, {3}{4}", 
                this.FullNo, 
                this.Name, 
                this.HasRooms ? Language.GetLang("LANG_WITH_ROOMS") : Language.GetLang("LANG_WITHOUT_ROOMS"),
                this.HasSubLevels ? Language.GetLang("LANG_WITH_SUBLEVELS") : Language.GetLang("LANG_WITHOUT_SUBLEVELS"),
                !string.IsNullOrWhiteSpace(this.ImportStatusDescription) ? string.Format(" ({0})", this.ImportStatusDescription) : string.Empty);
        }
    }

    public class RoomLevelsGraph
    {
        private readonly List<RoomLevelGraphNode> rootNodes;

        public RoomLevelsGraph(IEnumerable<RoomLevel> allRoomLevels)
        {
            this.rootNodes = new List<RoomLevelGraphNode>();
            // Each level is placed in turn. A level already placed as some child's parent is found
            // and reused, so input order does not matter.
            var roomLevelsList = allRoomLevels as List<RoomLevel> ?? allRoomLevels.ToList();
            roomLevelsList.ForEach(l => this.PlaceLevelNodeOnGraph(l, roomLevelsList));
        }

        public IEnumerable<RoomLevelGraphNode> RootLevelNodes 
        { 
            get 
            {
                // Every read prunes the live tree in place, so virtual nodes added under any node
                // are gone after this getter runs.
                this.CleanSubTrees(this.rootNodes);
                return this.rootNodes;
            }
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift entries still to visit. Children are
        /// cleaned before their parent is judged, and removing a virtual or null node drops its
        /// whole subtree.
        /// </summary>
        private void CleanSubTrees(IList<RoomLevelGraphNode> allRootNodes)
        {
            // remove all virtual levels from the sub trees
            for (int i = allRootNodes.Count - 1; i >= 0; i--)
            {
                var node = allRootNodes[i];
                if (node != null)
                {
                    this.CleanSubTrees(node.NestedLevels);
                }

                if (node == null || node.IsVirtualNode)
                {
                    allRootNodes.RemoveAt(i);
                }
            }
        }

        private RoomLevelGraphNode PlaceLevelNodeOnGraph(RoomLevel roomLevelToPlace, IEnumerable<RoomLevel> allRoomLevels)
        {
            var existingNode = GetExistingNode((int)roomLevelToPlace.Id, this.rootNodes);
            if (existingNode != null)
            {
                return existingNode;
            }

            if (roomLevelToPlace.ParentId == 0)
            {
                existingNode = new RoomLevelGraphNode(roomLevelToPlace);
                this.rootNodes.Add(existingNode);
                return existingNode;
            }
          
            var roomLevelList = allRoomLevels as IList<RoomLevel> ?? allRoomLevels.ToList();
            // SingleOrDefault throws if two records share the parent's id.
            var parentLevel = roomLevelList.SingleOrDefault(node => node.Id == roomLevelToPlace.ParentId);
            // A parent missing from the supplied levels stops the build with an
            // ApplicationException.
            if (parentLevel == null)
            {
                throw new ApplicationException(
                    string.Format(
                        "A parent level for \"{0}\" has not been found in the room function structure. Make sure that the entire room function structure is loaded from a database.", 
                        roomLevelToPlace.FullNo));
            }

            // Recursion places the parent chain first; for example, with root 2, child 5 under 2
            // and grandchild 9 under 5, placing 9 first places 2, then 5, then 9.
            var parentGraphNode = this.PlaceLevelNodeOnGraph(parentLevel, roomLevelList);

            // The constructor adds the new node to the parent's NestedLevels, so it is not added
            // to rootNodes.
            existingNode = new RoomLevelGraphNode(roomLevelToPlace, parentGraphNode);
            return existingNode;
        }

        /// <summary>
        /// Depth-first search through every tree. Virtual nodes have a null Id and never match.
        /// </summary>
        private static RoomLevelGraphNode GetExistingNode(int id, IEnumerable<RoomLevelGraphNode> rootNodes)
        {
            foreach (var node in rootNodes)
            {
                if (id.Equals(node.Id))
                {
                    return node;
                }

                var existingNode = GetExistingNode(id, node.NestedLevels);
                if (existingNode != null)
                {
                    return existingNode;
                }
            }

            return null;
        }
    }

    public class VirtualNodeCreator : IVirtualNodeCreator<RoomLevelGraphNode>
    {
        public RoomLevelGraphNode Create(string levelNumber, string levelName, RoomLevelGraphNode parentLevel)
        {
            // The node constructor takes the name before the number, so the arguments are passed
            // in swapped order.
            return new RoomLevelGraphNode(levelName, levelNumber, parentLevel);
        }
    }
}
