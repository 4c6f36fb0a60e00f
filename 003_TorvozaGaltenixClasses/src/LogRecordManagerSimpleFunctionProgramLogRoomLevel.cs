/*
 * Narrows function program logs to a single room level, using the project's function program
 * window cache. LimitToObject adds an AND condition on log.level_id with the level's FullNo as
 * shown text, then returns true. Any object it does not accept returns false.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Domain.DynGui;
using Languages;
using System.Windows;
using System.Windows.Controls;


namespace Torvoza.Galtenix.Classes {
	using Language = Languages.Language;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleFunctionProgramLogRoomLevel	: LogRecordManagerSimpleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.FunctionProgramWindowCache;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			// An object that is a ROOMLEVELTOPITEM is rejected even when it is also a ROOMLEVEL.
			// The project-level manager matches that class instead.
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "ROOMLEVEL") && !IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "ROOMLEVELTOPITEM")) {
				var oRoomLevel = (RoomLevel)oLimitToObject;
				oRestriction.AddWhereCondition("AND", "log.level_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oRoomLevel.ID}),
					Language.GetLang("LANG_FUNCTIONS"),
					Language.GetLang("LANG_SEARCH_EQUALS"),
					oRoomLevel.FullNo);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleFunctionProgramLogRoomLevel(Project oProject) : base(oProject)
        {
        }

	}
}
