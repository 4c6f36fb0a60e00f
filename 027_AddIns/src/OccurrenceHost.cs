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
		Template = RoomTemplate,
		// The names the add-ins' occurrence sync gives the same hosts: an occurrence on site is a
		// room's, one in a template a room template's.
		OnSite = Room,
		IsInTemplate = RoomTemplate,
		TEMPLATE_OCCURRENCE = RoomTemplate,
		// The occurrence matcher: an occurrence in no template (a room's).
		NONE = Room
	}
}
