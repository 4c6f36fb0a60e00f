using System.Collections.Concurrent;
using Infrastructure;

namespace Desktop.Common.GaltenixLog
{
    /// <summary>
    /// The log entries that debug builds queue for the log window (Ctrl+Shift+L), which takes them
    /// off the queue while it is open.
    /// </summary>
    public static class LogHandling
    {
        public static BlockingCollection<LogEntry> LogQueue { get; } = new BlockingCollection<LogEntry>();

        public static bool IsLogWindowOpen { get; internal set; }
    }
}
