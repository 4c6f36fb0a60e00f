/*
 * Holds the status that the factory's table stores for one match type and flag: numeric code,
 * display message and icon, which may be null.
 */
using System.Windows.Media;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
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
