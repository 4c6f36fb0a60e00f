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
		Equipmentlist = EquipmentList
	}
}
