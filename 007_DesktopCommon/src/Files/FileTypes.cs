/*
 * Numbered kinds of entity a file belongs to, running from None as 0 to Responsibility as 9.
 */
namespace Desktop.Common.Files
{
	public enum FileTypes
	{
		None = 0,
		Article = 1,
		Occurrence = 2,
		Product = 3,
		System = 4,
		Room = 5,
		RoomTemplate = 6,
		RoomLevel = 7,
		Project = 8,
		Responsibility = 9
	}
}
