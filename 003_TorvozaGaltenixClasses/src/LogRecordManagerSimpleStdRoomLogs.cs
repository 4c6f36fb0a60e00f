/*
 * Narrows simple logs to one standard room. LimitToObject accepts a STANDARDROOM instance and adds
 * an AND condition on s.id with the room's function number as text. Any other object returns
 * false.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Languages;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
	using Language = Languages.Language;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleStdRoomLogs	: LogRecordManagerSimpleLogs {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "STANDARDROOM")) {
				// When lRestrictionAdded is true, no condition is added, yet true is still
				// returned, so the object still counts as handled.
				if (!lRestrictionAdded) {
					var oStandardRoom = (StandardRoom)oLimitToObject;
					
					oRestriction.AddWhereCondition("AND", 
						"s.id=?", 
						new Vulcan.__Array(new Vulcan.__Usual[] {oStandardRoom.ID}),
						Language.GetLang("LANG_STANDARD_ROOM"), Language.GetLang("LANG_SEARCH_EQUALS"), oStandardRoom.RoomFunctionNumber);
				}
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleStdRoomLogs(Project oProject) : base(oProject)
        {
        }

	}
}
