/*
 * Creates StdRoomSurfaceTreatmentFieldData for the manager's item, registers it through _Append,
 * and loads its rows from the same get_room_surface_treatment function that the room manager uses.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class StdRoomSurfaceTreatmentFieldDataManager : FieldDataManager
	{
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			return this._Append(new StdRoomSurfaceTreatmentFieldData(oQuery, oProject, oItem));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			return this._Append(new StdRoomSurfaceTreatmentFieldData(oFieldCache, oProject, oItem));
		}

		public override __Array Get(string cFlagNo)
		{
			// Calls the function with the standard room's ID and joins the field table on the four
			// key columns to add type and read_only.
			__Array aRet = this._Get(cFlagNo,
				"SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)",
				new __Array(new __Usual[] { (__Usual)((DBRecord)oItem).ID }));
			return aRet;
		}

		/// <summary>
		/// False, as in the room manager.
		/// </summary>
		public override bool MarkElements
		{
			get
			{
				return false;
			}
		}

		public StdRoomSurfaceTreatmentFieldDataManager(Project oProject)
			: base(oProject)
		{
		}
	}
}
