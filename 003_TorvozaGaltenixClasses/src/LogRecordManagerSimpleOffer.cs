/*
 * Narrows purchase logs to one offer. LimitToObject acts only on an OFFER instance. It adds an AND
 * condition on alias t for the offer's tender and supplier, shows the offer's Label, and returns
 * true. For other objects it returns false and adds nothing.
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
	public class LogRecordManagerSimpleOffer	: LogRecordManagerSimplePurchase {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "OFFER")) {
				var offer = (Offer)oLimitToObject;
				// Placeholders bind in array order: TenderID first, then SupplierID.
				oRestriction.AddWhereCondition("AND", 
					"t.tender_id=? AND t.supplier_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] {
						offer.TenderID, offer.SupplierID}),
					Language.GetLang("LANG_OFFER"), Language.GetLang("LANG_SEARCH_EQUALS"), offer.Label);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleOffer(Project oProject) : base(oProject)
        {
        }

	}
}
