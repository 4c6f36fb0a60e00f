/*
 * Narrows purchase logs to one tender group. LimitToObject acts only on a TENDERGROUP instance. It
 * adds an AND condition on t.level_id with the group's ID and shows its Label. It returns true on
 * a match and false otherwise.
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
	public class LogRecordManagerSimpleTenderGroup	: LogRecordManagerSimplePurchase {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "TENDERGROUP")) {
				var oTenderGroup = (TenderGroup)oLimitToObject;
				oRestriction.AddWhereCondition("AND", 
					"t.level_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oTenderGroup.ID}),
					Language.GetLang("LANG_TENDER_GROUP"), Language.GetLang("LANG_SEARCH_EQUALS"), oTenderGroup.Label);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleTenderGroup(Project oProject) : base(oProject)
        {
        }

	}
}
