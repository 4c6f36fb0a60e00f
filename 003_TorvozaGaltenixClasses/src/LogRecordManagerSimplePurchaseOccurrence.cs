/*
 * Narrows simple logs to one purchase occurrence. LimitToObject accepts only a PURCHASEOCCURRENCE
 * instance. It builds display text from the occurrence's article number and room function number,
 * adds an AND condition on log.occurrence_id, and returns true. Any other object returns false.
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
	public class LogRecordManagerSimplePurchaseOccurrence	: LogRecordManagerSimpleLogs {
		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded) {
			string cItemName = "";
			bool result;
			if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLimitToObject), "PURCHASEOCCURRENCE")) {
				var oOccurrence = (PurchaseOccurrence)oLimitToObject;
				DBItem oItem = oOccurrence.Item;
				// A TENDERARTICLE supplies ArticleNumber. Any other item is cast to OfferedArticle
				// and supplies TenderArticleNumber, so items of other types fail the cast.
				if (IsInstanceOf(oItem, "TENDERARTICLE")) {
					var oItem2 = (TenderArticle)(object)oItem;
					cItemName = Language.GetLang("LANG_ARTICLE") + ": " + oItem2.ArticleNumber + " " + Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
				} else {
					var oItem2 = (OfferedArticle)(object)oItem;
					cItemName = Language.GetLang("LANG_ARTICLE") + ": " + oItem2.TenderArticleNumber + " " + Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
				}
				// Field and operator labels are passed empty, so only the article and room text
				// describes the condition.
				oRestriction.AddWhereCondition("AND", 
					"log.occurrence_id=?", 
					new Vulcan.__Array(new Vulcan.__Usual[] { oOccurrence.OccurrenceId}),
					"", "", cItemName);
				result = true;
			} else {
				result = false;
			}
			return result;
		}
        public LogRecordManagerSimplePurchaseOccurrence(Project oProject) : base(oProject)
        {
        }

	}
}
