/*
 * Supplies file-service connection settings. Server and database come from the current project,
 * and the user name and an "md5"-prefixed password hash from the current user. The service URL and
 * the size limit come from database preferences, which are read again on every property access.
 */
using System;
namespace Domain.Services.Files
{
    using Infrastructure.FileService;
    using Infrastructure.Preferences;

    public sealed class FileServicePreferences : IFileServicePreferences
    {
        private const int DefaultFileMaxSizeInMegaByte = 15;
        private readonly IProject project;
        private readonly IUser user;
        private readonly IUserPreferenceService preferences;

        public FileServicePreferences(IProject project, IUser user, IUserPreferenceService preferences)
        {
            this.project = project;
            this.user = user;
            this.preferences = preferences;
        }

        public string ServerName => this.project.ServerName;

        public string DatabaseName => this.project.DatabaseName;

        public string UserName => this.user.UserName;

        public string Password => "md5" + this.user.PasswordHash;

        public string FileServiceUrl
        {
            get
            {
                // The url3 preference is used whenever it holds any non-whitespace text; otherwise
                // url2 is read and must be set.
                var url = this.preferences.GetDatabasePreferenceValue("file-service-url3");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    return url;
                }

                url = this.preferences.GetDatabasePreferenceValue("file-service-url2");
                // This check rejects only null or empty, so a whitespace-only url2 is returned as
                // is.
                if (string.IsNullOrEmpty(url))
                {
                    throw new InvalidOperationException("'file-service-url2' not set in preferences table");
                }

                return url;
            }
        }

        public int FileMaxSizeInMegaByte
        {
            get
            {
                // A missing, non-numeric, zero or negative value falls back to 15; e.g. "20" gives
                // 20, while "0" or "abc" gives 15.
                if (int.TryParse(this.preferences.GetDatabasePreferenceValue("file-service-max-size-mb"), out var maxSize))
                {
                    return maxSize > 0 ? maxSize : DefaultFileMaxSizeInMegaByte;
                }
                return DefaultFileMaxSizeInMegaByte;
            }
        }
    }
}
