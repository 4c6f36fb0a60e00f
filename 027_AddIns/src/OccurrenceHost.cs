namespace AddIns
{
	/// <summary>
	/// Tells whether an occurrence is planned on a room or on a room template.
	/// </summary>
	public enum OccurrenceHost
	{
		Room = 0,
		RoomTemplate = 1,

		// The names the add-ins' occurrence stores and sync items give the same hosts: a room's
		// occurrence and a room template's (template) occurrence.
		Occurrence = Room,
		Area = Room,
		OccurrenceTemplate = RoomTemplate,
		Template = RoomTemplate
	}
}
