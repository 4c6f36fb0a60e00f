/*
 * Tree node that wraps one Room. The Room is assigned after construction and serves both as the
 * node's DBItem and as the source of its label. StrId and ParentStrId link the node to its room
 * level in the tree. The node itself is never loaded or saved, since Load and Save both return
 * false.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class RoomLevelItem : LevelItemDBItemWrapper
    {
        private Room oRoom;

        public RoomLevelItem(int nId, string cName, Project oProject, int nParentID) : base(nId, cName, oProject, nParentID)
        {
        }

        public virtual Room Room
        {
            get
            {
                return oRoom;
            }
            set
            {
                oRoom = value;
            }
        }

        public override object DBItem
        {
            get
            {
                return oRoom;
            }
        }

        public override string Label
        {
            get
            {
                // Needs Room to be set first; without a room, reading this property throws a
                // NullReferenceException.
                return oRoom.RoomFunctionNumber + " - " + oRoom.FullName;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public override string ParentStrId
        {
            get
            {
                // Prefixes RoomLevel to the parent id passed to the constructor, converted with
                // AsString, to name the parent node.
                return "RoomLevel" + VulcanRTFuncs.Functions.AsString(nParentID);
            }
        }

        public override string StrId
        {
            get
            {
                return "Room" + VulcanRTFuncs.Functions.AsString(nID);
            }
        }

        public override bool Save()
        {
            return false;
        }
    }
}
