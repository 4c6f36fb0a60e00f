/*
 * Holds a numeric status code together with its message and icon. The constructor sets all three
 * values, and their setters are private.
 */
using System.Windows.Media;

namespace SYVARO.ExternalSystems.OccurrenceComparison.Rows
{
	public class OccurrenceMatchStatus
	{
		public OccurrenceMatchStatus(int code, string message, ImageSource icon)
		{
			Code = code;
			Message = message;
			Icon = icon;
		}

		public int Code { get; private set; }
		public string Message { get; private set; }
		public ImageSource Icon { get; private set; }
	}
}
