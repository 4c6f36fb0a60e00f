/*
 * Holds the surface treatment values of one room, stored in room_surface_treatment_data_room and
 * keyed by the room's ID. The record counts as derived when the room's treatment type is 3.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class RoomSurfaceTreatmentFieldData : DynamicDerivedFieldDataCommon
	{
		/// <summary>
		/// Only this query-based constructor passes the room surface treatment window cache to the
		/// base class; the FieldCache constructor does not.
		/// </summary>
		public RoomSurfaceTreatmentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
		{
		}

		public RoomSurfaceTreatmentFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: base(oFC, oProject, oItem)
		{
		}

		/// <summary>
		/// New records insert, deleted records delete, all others update; a record both new and
		/// deleted writes nothing.
		/// </summary>
		public override QueryInfo GetSaveQueryInfo()
		{
			QueryInfo oQI;
			if (this.lNew && this.lDeleted)
				oQI = null;
			else if (this.lNew)
				oQI = this.GetSaveInsert();
			else if (this.lDeleted)
				oQI = this.GetSaveDelete();
			else
				oQI = this.GetSaveUpdate();
			return oQI;
		}

		public override void InitializeSettings(DBItem oItem)
		{
			// Items that fail the ROOM check are left unconfigured, with no data table and no id
			// parameters.
			if (!this._CheckItem(oItem, new __Symbol("ROOM")))
				return;
			Room oRoom = (Room)oItem;

			this.cDataTable = "room_surface_treatment_data_room";
			this.aIdParams = new __Array(new __Usual[] { (__Usual)"room" });
			this.aIdValues = new __Array(new __Usual[] { (__Usual)oRoom.ID });
			// Recomputed on every initialization, so the derived flag follows any change of the
			// room's treatment type.
			this.lIsDerived = oRoom.RoomSurfaceTreatmentType == 3;
		}
	}
}
