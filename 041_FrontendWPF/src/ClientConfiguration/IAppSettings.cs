namespace Frontend.WPF.ClientConfiguration
{
    /// <summary>
    /// The current project's registry keys under which the client keeps its per-user settings
    /// (list windows, their paths to delete).
    /// </summary>
    public interface IAppSettings
    {
        /// <summary>
        /// The project's key relative to the client's registry root (Projects\server\database\number).
        /// </summary>
        string RelativeProjectRegistryKey { get; }

        /// <summary>
        /// The project's key below HKEY_CURRENT_USER.
        /// </summary>
        string FullProjectRegistryKey { get; }
    }
}
