/*
 * Shows the history of existing and deleted rooms as one log entry. It does this by making both
 * room managers the children of the multiple-log base.
 */
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Domain;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerRoomHistoryAndDeletedRoomHistory : LogRecordManagerMultipleLogs
	{
        /// <summary>The project's RoomHistory and DeletedRoomHistory logs together.</summary>
        public LogRecordManagerRoomHistoryAndDeletedRoomHistory(Project oProject) : base(oProject)
        {
            // This order is the order in which the children are limited and appended.
            Logs = new LogRecordManager[] { new LogRecordManagerRoomHistory(oProject), new LogRecordManagerDeletedRoomHistory(oProject) };
        }

		#region Properties

        /// <summary>
        /// Both children read log_room, so the action list comes from the whole table.
        /// </summary>
        public override string LogTableToGetActionsFrom
        {
            get 
            {
                string cRes = "";
                cRes = "log_room";
                return cRes;
            }
        }
		#endregion
	}
}
