namespace Infrastructure
{

    /// <summary>
    /// Source types for log entries
    /// </summary>
    public enum LogSource
    {
        /// <summary>
        /// SQL
        /// </summary>
        Sql,

        /// <summary>
        /// Server
        /// </summary>
        Server,

        /// <summary>
        /// Client
        /// </summary>
        Client,

        /// <summary>
        /// Desktop application
        /// </summary>
        DesktopApplication,

        /// <summary>
        /// Service
        /// </summary>
        Service,

        /// <summary>
        /// ORM
        /// </summary>
        Orm,

        /// <summary>
        /// Event
        /// </summary>
        Event,

        /// <summary>
        /// IFC
        /// </summary>
        Ifc,

        /// <summary>
        /// Revit
        /// </summary>
        Revit,

        /// <summary>
        /// ArchiCAD
        /// </summary>
        Archicad,

        /// <summary>
        /// Authorization
        /// </summary>
        Authorization,

        /// <summary>
        /// Excel
        /// </summary>
        Excel,

        /// <summary>
        /// Log source admin module
        /// </summary>
        Admin
    }
}
