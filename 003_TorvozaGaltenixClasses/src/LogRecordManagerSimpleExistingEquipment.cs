/*
 * Narrows simple logs to one existing article and reads windows through the project's article type
 * window cache. LimitToObject accepts only an EXISTINGARTICLE instance. It adds an AND condition
 * on a.id and returns true. Otherwise it returns false without touching the restriction.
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
	public class LogRecordManagerSimpleExistingEquipment	: LogRecordManagerSimpleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.ArticleTypeWindowCache;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "EXISTINGARTICLE")) {
				var oExistingEquipment = (ExistingArticle)oLimitToObject;
				// The shown text is Name alone when RegistrationNo is empty. Otherwise the two are
				// joined with a dash, so registration R12 and name Pump give R12-Pump.
				oRestriction.AddWhereCondition("AND", "a.id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oExistingEquipment.ID}), Language.GetLang("LANG_EXISTING_EQUIPMENT"), Language.GetLang("LANG_SEARCH_EQUALS"), 
					Empty (oExistingEquipment.RegistrationNo) ?	oExistingEquipment.Name : oExistingEquipment.RegistrationNo + "-" + oExistingEquipment.Name);
					result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimpleExistingEquipment(Project oProject) : base(oProject)
        {
        }

	}
}
