/*
 * Represents one level in the room level tree. A node is either backed by a database RoomLevel or
 * virtual, holding its own number and name until SetExistingLevelInfo attaches a record. The
 * shared private constructor links each node to its parent and derives its nesting depth. No, Name
 * and FullNo read from the record when there is one and from the virtual fields otherwise.
 * HasRooms, HasSubLevels and CanBeCreated feed ImportStatusDescription and ToString, which
 * describe whether rooms may be imported at this level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Language;
using Infrastructure.ORM.Attribute;
using Domain;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class RoomLevelGraphNode : IRoomLevelGraphNode<RoomLevelGraphNode>, IVirtualRoomLevel
    {
        private readonly string virtualLevelName;
        private readonly string virtualLevelNumber;

        public RoomLevelGraphNode(string levelName, string levelNumber, RoomLevelGraphNode parentLevel = null)
            : this(parentLevel)
        {
            virtualLevelName = levelName;
            virtualLevelNumber = levelNumber;
            IsVirtualNode = true;
        }

        public RoomLevelGraphNode(RoomLevel roomLevelInDb, RoomLevelGraphNode parentLevel = null)
            : this(parentLevel)
        {
            SetExistingLevelInfo(roomLevelInDb);
        }

        /// <summary>
        /// Creating a node with a parent attaches it to that parent's NestedLevels. Depth is 0 for
        /// a root, 1 for its child, and so on.
        /// </summary>
        private RoomLevelGraphNode(RoomLevelGraphNode parentLevel = null)
        {
            NestedLevels = new List<RoomLevelGraphNode>();
            LevelOfNesting = 0;
            if (parentLevel != null)
            {
                parentLevel.NestedLevels.Add(this);
                LevelOfNesting = parentLevel.LevelOfNesting + 1;
            }
            ParentLevelUnit = parentLevel;
        }

        /// <summary>
        /// Turns a virtual node into a backed one. From then on No, Name and FullNo come from the
        /// record, and the virtual values are ignored.
        /// </summary>
        public void SetExistingLevelInfo(RoomLevel roomLevelInDb)
        {
            RoomLevelInDb = roomLevelInDb;
            IsVirtualNode = false;
        }

        /// <summary>
        /// Virtual nodes have a null Id.
        /// </summary>
        public int? Id { get { return RoomLevelInDb == null ? null : (int?)RoomLevelInDb.Id; } }

        public RoomLevel RoomLevelInDb { get; private set; }

        public int LevelOfNesting { get; private set; }

        public RoomLevelGraphNode ParentLevelUnit { get; private set; }

        public IList<RoomLevelGraphNode> NestedLevels { get; private set; }

        public string No { get { return RoomLevelInDb == null ? virtualLevelNumber : RoomLevelInDb.Number; } }

        public string Name { get { return RoomLevelInDb == null ? virtualLevelName : RoomLevelInDb.Name; } }

        public string FullNo
        {
            get
            {
                // A backed node uses the stored full number. A virtual node joins its parent's
                // FullNo with a dot, so number "03" under a parent with full number "1.2" gives
                // "1.2.03".
                return RoomLevelInDb == null
                    ? (ParentLevelUnit == null
                        ? virtualLevelNumber
                        : (ParentLevelUnit.FullNo + "." + virtualLevelNumber))
                    : RoomLevelInDb.FullNumber;
            }
        }

        public bool HasRooms
        {
            // Virtual nodes never have rooms. Convert.ToInt32 turns a null count into 0, which
            // also counts as no rooms.
            get { return RoomLevelInDb != null && !Convert.ToInt32(((Attribute<DbAttributeDefinition>)RoomLevelInDb.GetAttribute(new RoomLevelMapper().GetRoomCountAttributeDefinition())).Value).Equals(0); }
        }

        public bool HasSubLevels { get { return NestedLevels.Any(); } }

        public string ImportStatusDescription
        {
            get
            {
                // The checks run in priority order, so a node that cannot be created reports only
                // that, even if it is also virtual or has sub-levels.
                if (!CanBeCreated) { return Language.Language.GetLang("LANG_CANNOT_BE_CREATED_PARENT_LEVEL_CONTAINS_ROOMS"); }
                if (HasSubLevels) { return Language.Language.GetLang("LANG_HAS_SUB_LEVELS_ROOMS_CANNOT_BE_IMPORTED"); }
                if (IsVirtualNode) { return Language.Language.GetLang("LANG_WILL_BE_CREATED"); }
                return string.Empty;
            }
        }

        public bool CanBeCreated
        {
            get
            {
                // A backed node is a sibling of itself in its parent's NestedLevels, so it always
                // passes. A virtual child passes only if some sibling is backed or the parent has
                // no rooms.
                return ParentLevelUnit == null || //the node does not have a parent, so it can be always imported either as an existing or virtual level
                    ParentLevelUnit.NestedLevels.Any(siblingNode => !siblingNode.IsVirtualNode) || !ParentLevelUnit.HasRooms;
                    //otherwise the parent must already have a sub-level found in the database or must not contain rooms
            }
        }

        public bool IsVirtualNode { get; private set; }

        public override string ToString()
        {
            // The status suffix appears only when ImportStatusDescription is non-empty, so a
            // backed leaf shows no status.
            return string.Format(Language.Language.GetLang("LANG_STOREY") + ": \"{0} - {1}\" {2}, {3}{4}",
                FullNo, Name,
                HasRooms ? Language.Language.GetLang("LANG_WITH_ROOMS") : Language.Language.GetLang("LANG_WITHOUT_ROOMS"),
                HasSubLevels ? Language.Language.GetLang("LANG_WITH_SUBLEVELS") : Language.Language.GetLang("LANG_WITHOUT_SUBLEVELS"),
                !string.IsNullOrWhiteSpace(ImportStatusDescription) ? $" ({ImportStatusDescription})" : string.Empty);
        }
    }
}
