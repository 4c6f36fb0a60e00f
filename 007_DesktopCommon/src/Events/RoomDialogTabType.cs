namespace Desktop.Common.Events
{
	public enum RoomDialogTabType
	{
		/// <summary>
		/// Tab of the room dialog.
		/// </summary>
		RoomCore,
		RDS,
		Images,
		Documents,
		Finishes,
		EquipmentList,

		// The names the callers in other parts give the same tabs.
		Rds = RDS,
		RFP = RDS,
		Core = RoomCore,
		EquipmentLists = EquipmentList,
		Equipmentlist = EquipmentList,
		// The planner's room requirements are the data sheet.
		DynamicRequirements = RDS,
		// An equipment list tab, picked by the request's list type id (the room dialog's URI
		// helper reads an Equipment tab as a RoomEquipmentListWrapper).
		Equipment = EquipmentList,
		Article = EquipmentList
	}
}
