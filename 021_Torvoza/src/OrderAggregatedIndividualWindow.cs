/*
 * Shows accumulated order occurrences in a list view. The constructor fills arrays of column
 * fields, captions, widths and types, then calls BuildListView. GetImageIndex chooses each row's
 * icon from its counts.
 */
using Domain;
using System.Windows.Forms;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Languages;

public class OrderAggregatedIndividualWindow : AggregatedIndividualWindow
{
    public override int GetImageIndex(DBRecord oItem)
    {
        // The cast throws InvalidCastException unless the item is an OrderOccurrenceAccumulated.
        OrderOccurrenceAccumulated oOccurrence = (OrderOccurrenceAccumulated)oItem;
        // With Quantity 5 and IndividualCount 5 this returns 8; with Quantity 5 and
        // IndividualCount 3 it returns 7.
        if (oOccurrence.Quantity == oOccurrence.IndividualCount)
            return 8;
        else
            return 7;
    }

    public OrderAggregatedIndividualWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType) : base(oOwner, oProject, oListType)
    {
			// Nested entries combine a number, the OFFEREDARTICLE symbol and a field name, while
			// plain strings name a field directly; captions and types below follow the same order.
			aListViewColumFields = new __Array( 
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleNumber"), 
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleName"),  
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "TenderArticleBimId"),  
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "ModelNo"), 
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "Name"), 
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "BudgetGroup"), 
				new __Array(2, new __Symbol("OFFEREDARTICLE"), "Responsibility"), 
				"Quantity", 
				"IndividualCount");
			
			aListViewColumNames = new __Array(
				(Language.GetLang("LANG_ARTICLE_NO") + ":"), 
				(Language.GetLang("LANG_NAME") + ":"),
				(Language.GetLang("LANG_BIM_ID") + ":"),
				(Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":"),
				(Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":"),
				(Language.GetLang("LANG_BUDGETGROUP") + ":"),
				(Language.GetLang("LANG_RESPONSIBILITY") + ":"),
				(Language.GetLang("LANG_QUANTITY") + ":"),
				(Language.GetLang("LANG_INDIVIDUALS") + ":"));

			aListViewColumWidth = new __Array(
				8, 20, 12, 8, 10, 12, 8, 8, 8, 9);

			// The two "I" entries line up with the Quantity and IndividualCount columns.
			aListViewColumType = new __Array(
				"", "", "", "", "", "", "", "I", "I");

			// Called only after every column array above is assigned.
			BuildListView();
	}
}
