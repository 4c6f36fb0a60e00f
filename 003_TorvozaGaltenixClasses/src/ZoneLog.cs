/*
 * Narrows simple logs to one zone and reads windows through the project's RFP window cache.
 * LimitToObject accepts a ZONE instance and returns true. It adds a condition only when
 * lRestrictionAdded is false. Any other object returns false.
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
	public class ZoneLog	: LogRecordManagerSimpleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.RFPWindowCache;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "ZONE")) {
				if (!lRestrictionAdded) {
					var oZone = (Zone)oLimitToObject;
					// Matches on zone type name and zone name, not on an id. The shown text joins
					// them, so type Floor and zone A give Floor - A.
					oRestriction.AddWhereCondition("AND", "zone_type=? AND zone=?",
						new Vulcan.__Array(new Vulcan.__Usual[] {oZone.ZoneTypeName, oZone.Name}),
						Language.GetLang("LANG_ZONE"), Language.GetLang("LANG_SEARCH_EQUALS"),oZone.ZoneTypeName + " - "+ oZone.Name);
				}
				result = true;
			} else {
				result = false;
			}
			return result;
		}
		public ZoneLog(Project oProject) : base(oProject) {
		}
	}
}
