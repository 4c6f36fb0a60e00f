namespace Desktop.Common.GaltenixLog
{
    /// <summary>
    /// The client's debug log as one object of the container (SharedDesktopCommonNinjectModule
    /// binds it as a singleton). The entries and the log window's state live in LogHandling, which
    /// the client feeds from GaltenixLogger and LogView reads.
    /// </summary>
    public class LogManager
    {
    }
}
