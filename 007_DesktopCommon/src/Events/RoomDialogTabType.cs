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

		// The name the callers in other parts give the same tab. The data sheet and equipment list
		// tabs have one name each: the room dialog's URI helper writes the tab's name into the
		// link, which the room URI handlers read back as "rds" or "equipmentlist".
		Core = RoomCore
	}
}
