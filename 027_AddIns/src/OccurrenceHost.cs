namespace AddIns
{
	/// <summary>
	/// Tells whether an occurrence is planned on a room or on a room template.
	/// </summary>
	public enum OccurrenceHost
	{
		Room = 0,
		RoomTemplate = 1
	}
}
