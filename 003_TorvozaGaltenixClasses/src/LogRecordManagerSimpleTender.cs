/*
 * Narrows purchase logs to one tender. LimitToObject acts only on a TENDER instance. It adds an
 * AND condition on t.tender_id, labelled with localized texts and the tender's Label, and returns
 * true. For other objects it returns false.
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
	public class LogRecordManagerSimpleTender	: LogRecordManagerSimplePurchase {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "TENDER")) {
				var oTender = (Tender)oLimitToObject;
				oRestriction.AddWhereCondition("AND", 
					"t.tender_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oTender.ID}),
					Language.GetLang("LANG_TENDER"), Language.GetLang("LANG_SEARCH_EQUALS"), oTender.Label);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleTender(Project oProject) : base(oProject)
        {
        }

	}
}
