/*
 * Room surface treatment data built for the history manager. Revert leaves the values as loaded.
 * Initialization points the data table at error_table instead of the room data table.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class RoomSurfaceTreatmentHistoryFieldData : DynamicDerivedFieldData
	{
		public RoomSurfaceTreatmentHistoryFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
		{
		}

		public RoomSurfaceTreatmentHistoryFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: base(oFC, oProject, oItem)
		{
		}

		public override void InitializeSettings(DBItem oItem)
		{
			if (!this._CheckItem(oItem, new __Symbol("ROOM")))
				return;
			Room oRoom = (Room)oItem;

			this.cDataTable = "error_table";
			this.aIdParams = new __Array(new __Usual[] { (__Usual)"room" });
			this.aIdValues = new __Array(new __Usual[] { (__Usual)oRoom.ID });
			// Uses the same derived rule as the current data, type 3.
			this.lIsDerived = oRoom.RoomSurfaceTreatmentType == 3;
		}

		public override void Revert()
		{
			return;
		}
	}
}
