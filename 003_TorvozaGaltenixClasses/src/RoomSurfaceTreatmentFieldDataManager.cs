/*
 * Creates RoomSurfaceTreatmentFieldData for the manager's item, registers it through _Append, and
 * loads the rows for one flag number.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class RoomSurfaceTreatmentFieldDataManager : FieldDataManager
	{
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			return this._Append(new RoomSurfaceTreatmentFieldData(oQuery, oProject, oItem));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			return this._Append(new RoomSurfaceTreatmentFieldData(oFieldCache, oProject, oItem));
		}

		public override __Array Get(string cFlagNo)
		{
			// Calls get_room_surface_treatment with the item's ID and joins the field table on the
			// four key columns to add type and read_only. oItem must be a DBRecord for the cast.
			__Array aRet = this._Get(cFlagNo,
				"SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)",
				new __Array(new __Usual[] { (__Usual)((DBRecord)oItem).ID }));
			return aRet;
		}

		/// <summary>
		/// False, so loaded elements are not marked.
		/// </summary>
		public override bool MarkElements
		{
			get
			{
				return false;
			}
		}

		public RoomSurfaceTreatmentFieldDataManager(Project oProject)
			: base(oProject)
		{
		}
	}
}
