using System.Collections.Generic;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Raised by an image view before dropped files (paths) or dropped content (a stream) are
    /// taken; a subscriber sets CancelEvent to refuse the drop.
    /// </summary>
    public class FileDroppingEvent
    {
        public FileDroppingEventType Type { get; set; }

        public IList<string> Files { get; set; } = new List<string>();

        public long StreamLenght { get; set; }

        public bool CancelEvent { get; set; }
    }
}
