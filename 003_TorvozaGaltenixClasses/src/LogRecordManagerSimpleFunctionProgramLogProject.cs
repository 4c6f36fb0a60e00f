/*
 * Narrows function program logs to the current project, using the project's function program
 * window cache. LimitToObject returns true and adds the condition only for a ROOMLEVELTOPITEM
 * instance. For any other object it returns false.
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
	public class LogRecordManagerSimpleFunctionProgramLogProject	: LogRecordManagerSimpleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.FunctionProgramWindowCache;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			// The object is only type-checked. The condition is built from the manager's own
			// project Number and Name, not from values of the object.
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "ROOMLEVELTOPITEM")) {
				oRestriction.AddWhereCondition("AND", "log.project_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number}),
					Language.GetLang("LANG_PROJECT"),
					Language.GetLang("LANG_SEARCH_EQUALS"),
					oProject.Name);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleFunctionProgramLogProject(Project oProject) : base(oProject)
        {
        }

	}
}
