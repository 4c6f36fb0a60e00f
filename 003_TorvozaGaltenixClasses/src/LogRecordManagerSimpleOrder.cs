/*
 * Narrows purchase logs to one order. LimitToObject accepts an ORDER or ADDITIONORDER instance and
 * adds an AND condition on alias o. The condition is built from the order's tender, agreement and
 * order ids, and the method returns true. Anything else returns false.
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
	public class LogRecordManagerSimpleOrder	: LogRecordManagerSimplePurchase {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			// ADDITIONORDER is tested with IsInstanceOf on the plain object rather than on a usual
			// wrapper. Either match is then cast to Order.
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "ORDER") || IsInstanceOf(oLimitToObject, "ADDITIONORDER")) {
				var oOrder = (Order)oLimitToObject;
				oRestriction.AddWhereCondition("AND", 
					"o.tender_id=? AND o.agreement_id=? AND o.order_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] {
						oOrder.TenderId, oOrder.AgreementId, oOrder.ID}),
					Language.GetLang("LANG_ORDER"), Language.GetLang("LANG_SEARCH_EQUALS"), oOrder.Label);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleOrder(Project oProject) : base(oProject)
        {
        }

	}
}
