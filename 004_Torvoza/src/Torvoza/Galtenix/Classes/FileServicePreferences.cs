/*
 * Supplies file-service settings taken from one ProjectBase: server and database names, the
 * current user's name, a derived password, the service URL and a maximum upload size. Each
 * property reads the project again on every access, so values follow the project's current state.
 * A missing URL preference throws, while a missing or unusable size falls back to a default.
 */
using System;
using Infrastructure.FileService;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Configuration;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    public class FileServicePreferences : IFileServicePreferences
    {
        /// <summary>
        /// Fixed for the object's lifetime; each property reads through it lazily.
        /// </summary>
        private readonly ProjectBase project;
        private const int DefaultFileMaxSizeInMegaByte = 15;

        public FileServicePreferences()
        {
            // Captures whichever project is current at construction, so a later change of
            // ProjectBase.CurrentInstance is not seen by this object.
            project = ProjectBase.CurrentInstance;
        }

        public FileServicePreferences(ProjectBase project)
        {
            this.project = project;
        }

        public string ServerName
        {
            get { return project.ServerName; }
        }

        public string DatabaseName
        {
            get { return project.DatabaseName; }
        }

        public string UserName
        {
            get { return project.CurrentUser.UserName; }
        }

        public string Password
        {
            get
            {
                // The result is "md5" followed by Utils.MD5 over the password joined with the user
                // name, password first.
                return "md5" + Infrastructure.Utils.MD5(project.CurrentUser.Password + project.CurrentUser.UserName);
            }
        }

        public string FileServiceUrl
        {
            get
            {
                var url = project.GetPreferenceValue("file-service-url2");
                if (string.IsNullOrEmpty(url))
                {
                    // Failing here stops any caller from using an empty base URL.
                    throw new ApplicationException("'file-service-url2' not set in preferences table");
                }
                return url;
            }
        }

        public int FileMaxSizeInMegaByte
        {
            get
            {
                int megaByte;
                var read = int.TryParse(project.GetPreferenceValue("file-service-max-size-mb"), out megaByte);
                // Falls back to 15 when the preference is missing, not an integer, zero or
                // negative. For example, "20" gives 20, while "0", "-3" or "abc" give 15.
                return (read && megaByte > 0) ? megaByte : DefaultFileMaxSizeInMegaByte;
            }
        }
    }
}
