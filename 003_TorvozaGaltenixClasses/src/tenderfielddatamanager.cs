/*
 * Field data manager for tenders: both Create overloads wrap the manager's current item in a
 * TenderFieldData and register it through _Append, and Get loads a flag's rows from tender_data
 * joined with purchase_field.
 */
using Vulcan;
using Library;
using Domain;
using Domain.DynGui;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public class TenderFieldDataManager : FieldDataManager
	{
		public TenderFieldDataManager(Project oProject)
			: base(oProject)
		{
		}

		public override DynamicFieldData Create(SQLQuery oQuery)
		{

			DynamicFieldData oFieldData = _Append(new TenderFieldData(oQuery, oProject, oItem));

			return oFieldData;
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{

			DynamicFieldData oFieldData = _Append(new TenderFieldData(oFieldCache, oProject, oItem));

			return oFieldData;
		}

		public override __Array Get(string cFlagNo)
		{
			// Rows for the current item's id come back ordered by flag, group, group element and
			// field number.
			return _Get(cFlagNo, "SELECT d.*, f.type FROM tender_data d NATURAL JOIN purchase_field f WHERE tender_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { oItem.ID }));
		}

		public override bool MarkElements
		{
			get
			{

				bool lMark = false;
				
				return lMark;
			}
		}	
	}
}
