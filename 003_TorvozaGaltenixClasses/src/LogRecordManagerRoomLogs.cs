/*
 * Gives the room log managers one shared way to narrow a log search to a single room.
 */
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class LogRecordManagerRoomLogs : LogRecordManager
	{
        public LogRecordManagerRoomLogs(Project oProject) : base(oProject)
        {
        }

		#region Methods

		/// <summary>
		/// For a ROOM object, adds r.id = ? with display labels and the room function number,
		/// unless a restriction was already added. It returns true either way. Any other object
		/// returns false without touching the restriction. The condition relies on the query
		/// aliasing the room table as r.
		/// </summary>
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            Room oRoom;

            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "ROOM"))
            {
                if (!lRestrictionAdded)
                {
                    oRoom = (Room)oLimitToObject;
                    oRestriction.AddWhereCondition("AND", "r.id=?", new __Array(new __Usual[] { ((DBRecord)oRoom).ID }), Languages.Language.GetLang("LANG_ROOM_FUNC_NO"), Languages.Language.GetLang("LANG_SEARCH_EQUALS"), oRoom.RoomFunctionNumber);
                }
                return true;
            }

            return false;
        }
		#endregion
	}
}
