/*
 * Surface treatment data for a standard room, stored in room_surface_treatment_data_std_room. It
 * accepts only STANDARDROOM items, and the code shown here never sets lIsDerived.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class StdRoomSurfaceTreatmentFieldData : DynamicFieldDataNoDeleteOnEmpty
	{
		public StdRoomSurfaceTreatmentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
		{
		}

		public StdRoomSurfaceTreatmentFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: base(oFC, oProject, oItem)
		{
		}

		public override void InitializeSettings(DBItem oItem)
		{
			// Items that are not standard rooms leave the settings unset.
			if (!this._CheckItem(oItem, new __Symbol("STANDARDROOM")))
				return;

			this.cDataTable = "room_surface_treatment_data_std_room";
			this.aIdParams = new __Array(new __Usual[] { (__Usual)"room" });
			// The id parameter keeps the name "room" even though its value is the standard room's
			// ID.
			this.aIdValues = new __Array(new __Usual[] { (__Usual)((DBRecord)oItem).ID });
		}
	}
}
