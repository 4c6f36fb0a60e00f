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
		// Opening a room or template on its own data (list double-click, open command, the
		// "details" link) is the core tab.
		General = RoomCore,
		Basic = RoomCore,
		Information = RoomCore,
		RoomOverview = RoomCore,
		Template = RoomCore,
		// The data sheet: the "rds" link, the template's RDS tab wrapper (headed LANG_RFP), the
		// planner's room requirements.
		RdsDefinition = RDS,
		RoomTemplate = RDS,
		DynamicRequirements = RDS,
		// An equipment list tab, picked by the request's list type id (the room dialog's URI
		// helper reads an Equipment tab as a RoomEquipmentListWrapper).
		Equipment = EquipmentList,
		EquipmentListTemplate = EquipmentList,
		EquipmentOverview = EquipmentList,
		RdsSpecialEquipment = EquipmentList,
		Article = EquipmentList
	}
}
