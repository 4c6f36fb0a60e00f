using System;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the room data search dialog; the listener fills DialogResult (field names, values)
    /// before Publish returns, and leaves it null when the dialog is cancelled.
    /// </summary>
    public sealed class RequestRoomDataDialog
    {
        public Tuple<string, string> DialogResult { get; set; }
    }

    /// <summary>
    /// Asks for the item data search dialog; DialogResult as for RequestRoomDataDialog.
    /// </summary>
    public sealed class RequestArticleDataDialog
    {
        public Tuple<string, string> DialogResult { get; set; }
    }
}
