using System;

namespace Infrastructure.Integration
{
    /// <summary>
    /// Who reports an error and from where: the program (client or plug-in) fills it when a
    /// report is made.
    /// </summary>
    public class ExceptionReporterInformation
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public string ServerVersion { get; set; }

        public string UserPermissions { get; set; }

        public string ExtraEnvironmentInfo { get; set; }

        /// <summary>
        /// Names the module open when the error happened; read only when the report is made.
        /// </summary>
        public Func<string> GetModule { get; set; }
    }
}
