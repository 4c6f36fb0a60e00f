/*
 * Narrows purchase logs to one agreement. LimitToObject acts only when the object is an instance
 * of AGREEMENT. It then adds an AND condition on alias a, labelled with localized texts and the
 * agreement's Label, and returns true. For any other object it leaves the restriction untouched
 * and returns false.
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
	public class LogRecordManagerSimpleAgreement	: LogRecordManagerSimplePurchase {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "AGREEMENT")) {
				var oAgreement = (Agreement)oLimitToObject;
				// The two ? placeholders are bound in array order, TenderId first and then ID.
				oRestriction.AddWhereCondition("AND", 
					"a.tender_id=? AND a.agreement_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] {
						oAgreement.TenderId, oAgreement.ID}),
					Language.GetLang("LANG_AGREEMENT"), Language.GetLang("LANG_SEARCH_EQUALS"), oAgreement.Label);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleAgreement(Project oProject) : base(oProject)
        {
        }

	}
}
