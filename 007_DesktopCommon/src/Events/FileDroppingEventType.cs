/*
 * Tells whether a dropped item arrives as a file or as a stream.
 */
namespace Desktop.Common.Events
{
	public enum FileDroppingEventType
	{
		File,
		Stream
	}
}
