/*
 * Dynamic field data bound to a tender: the query-based constructor uses the project's tender
 * window cache, and settings point the data at the tender_data table keyed by tender_id.
 */
using Vulcan;
using Domain.DynGui;
using Library;
using Domain;
using Vo.Library;



namespace Torvoza.Galtenix.Classes
{
	public class TenderFieldData : DynamicFieldData
	{
		public TenderFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: base(oQuery, oProject, oItem, oProject.TenderWindowCache)
		{
		}

		public TenderFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: base(oFC, oProject, oItem)
		{
		}

		public override void InitializeSettings(DBItem oItem)
		{

			// Items not accepted under the TENDER symbol leave the id and table settings unset.
			if (!_CheckItem(oItem, new __Symbol("TENDER")))
			{
				return;
			}

			Tender oTender = (Tender)oItem;

			aIdParams = new __Array(new __Usual[] { "tender_id" });
			aIdValues = new __Array(new __Usual[] { oTender.ID });
			cDataTable = "tender_data";

			return;
		}
	}
}
