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
		EquipmentList
	}
}
