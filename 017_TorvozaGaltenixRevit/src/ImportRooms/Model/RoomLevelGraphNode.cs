/*
 * A node in the tree of room levels, either backed by a database RoomLevel or virtual, holding
 * only a number and name to be created later. Both public constructors chain to the private one,
 * which adds the node to its parent's NestedLevels and sets its depth. SetExistingLevelInfo turns
 * a virtual node into an existing one; from then on No, Name and FullNo come from the record. The
 * status properties work out whether a level can be created and whether it can take rooms.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class RoomLevelGraphNode : IRoomLevelGraphNode<RoomLevelGraphNode>, IVirtualRoomLevel
    {
		private readonly string virtualLevelName;
		private readonly string virtualLevelNumber;

		/// <summary>
		/// Takes the name before the number, the reverse of the database-backed fields.
		/// </summary>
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

		private RoomLevelGraphNode(RoomLevelGraphNode parentLevel = null)
		{
			NestedLevels = new List<RoomLevelGraphNode>();

			LevelOfNesting = 0;
			if (parentLevel != null)
			{
				// A node built with a parent is already in that parent's NestedLevels once
				// construction ends.
				parentLevel.NestedLevels.Add(this);
				LevelOfNesting = parentLevel.LevelOfNesting + 1;
			}

            ParentLevelUnit = parentLevel;
		}

        public void SetExistingLevelInfo(RoomLevel roomLevelInDb)
        {
            RoomLevelInDb = roomLevelInDb;
            IsVirtualNode = false;
        }

        public int? Id
        {
            get { return RoomLevelInDb != null ? RoomLevelInDb.Id : (int?) null; }
        }

	    public RoomLevel RoomLevelInDb { get; private set; }

		public int LevelOfNesting { get; private set; }

		public RoomLevelGraphNode ParentLevelUnit { get; private set; }

		public IList<RoomLevelGraphNode> NestedLevels { get; private set; }

		public string No
		{
			// Once a record is attached, its "no" value replaces the virtual number.
			get { return RoomLevelInDb != null ? RoomLevelInDb.GetValue("no").ToString() : virtualLevelNumber; }
		}

		public string Name
		{
			get { return RoomLevelInDb != null ? RoomLevelInDb.Name : virtualLevelName; }
		}

		public string FullNo
		{
			get
			{
				if (RoomLevelInDb == null)
					return ParentLevelUnit == null ? virtualLevelNumber : (ParentLevelUnit.FullNo + "." + virtualLevelNumber);
				return RoomLevelInDb.FullNo;
			}
		}

		public bool HasRooms
		{
			get
			{
                // A virtual node never reports rooms; an existing one does when its "no_rooms"
                // value is non-zero.
                return RoomLevelInDb != null ? !System.Convert.ToInt32(RoomLevelInDb.GetAttribute("no_rooms").Value).Equals(0) : false;
			}
		}

		public bool HasSubLevels
		{
			get { return NestedLevels.Any(); }
		}

		public string ImportStatusDescription
		{
			get
			{
				// Checked in order, so a level that can't be created shows that reason even when
				// it also has sub-levels.
				if (!CanBeCreated)
					return "can't be created - parent level contains rooms";
				if (HasSubLevels)
					return "has sub-levels - rooms can't be imported";
				return IsVirtualNode ? "will be created" : string.Empty;
			}
		}

		public bool CanBeCreated
		{
			get
			{
				if (ParentLevelUnit != null)
				{
					// Any existing sibling means the parent already holds levels, so a new one is
					// allowed. If every sibling is virtual, the level can be created only when the
					// parent has no rooms.
					if (ParentLevelUnit.NestedLevels.Any(siblingNode => !siblingNode.IsVirtualNode))
						return true;
					return !ParentLevelUnit.HasRooms;
				}
				return true;
			}
		}

		public bool IsVirtualNode { get; private set; }

		public override string ToString()
		{
			return string.Format("Level: \"{0} - {1}\" {2}, {3}{4}",
				FullNo, Name, HasRooms ? "with rooms" : "without rooms", HasSubLevels ? "with sublevels" : "without sublevels",
				!string.IsNullOrWhiteSpace(ImportStatusDescription) ? string.Format(" ({0})", ImportStatusDescription) : string.Empty);
		}
    }
}
