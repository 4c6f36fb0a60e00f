/*
 * Supplies the connection details that the file managers send with every file service call, read
 * live from the project, the current user and the database preference table. Nothing is cached:
 * each property read goes to its source, so a changed preference takes effect on the next access.
 * FileServiceUrl prefers "file-service-url3" and falls back to "file-service-url2", and
 * FileMaxSizeInMegaByte substitutes a default for unset or non-positive values.
 */
using System;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.Preferences;

namespace Frontend.Infrastructure.FileServices
{
    public sealed class FileServicePreferences : IFileServicePreferences
    {
        /// <summary>
        /// Used when the preference is missing, zero or negative.
        /// </summary>
        private const int DefaultFileMaxSizeInMegaByte = 15;
        private readonly IProject project;
        private readonly IUserInfo userInfo;
        private readonly IUser user;
        private readonly IDbPreferenceService preferences;

        public FileServicePreferences(IProject project, IUserInfo userInfo, IUser user, IDbPreferenceService preferences)
        {
            this.project = project;
            this.userInfo = userInfo;
            this.user = user;
            this.preferences = preferences;
        }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        public string ServerName
        {
            get
            {
                return project.ServerName;
            }
        }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        /// <value>
        /// The name of the database.
        /// </value>
        public string DatabaseName
        {
            get
            {
                return project.DatabaseName;
            }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName
        {
            get
            {
                return userInfo.UserName;
            }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get
            {
                // The service receives "md5" followed by the stored hash, in the parameter the
                // service clients call md5Password.
                return "md5" + user.PasswordHash;
            }
        }

        /// <summary>
        /// Gets the file service URL.
        /// </summary>
        /// <value>
        /// The file service URL.
        /// </value>
        public string FileServiceUrl
        {
            get
            {
                var fileServiceUrl = preferences.GetPreference<string>("file-service-url3");
                // The url3 check also rejects whitespace-only values, while the url2 check below
                // rejects only null or empty values.
                if (!string.IsNullOrWhiteSpace(fileServiceUrl))
                {
                    return fileServiceUrl;
                }

                fileServiceUrl = preferences.GetPreference<string>("file-service-url2");
                if (string.IsNullOrEmpty(fileServiceUrl))
                {
                    // Because FileManager reads this property, constructing any file manager fails
                    // when neither key is set.
                    throw new InvalidOperationException("'file-service-url2' not set in preferences table");
                }

                return fileServiceUrl;
            }
        }

        public int FileMaxSizeInMegaByte
        {
            get
            {
                // 0 is the fallback when the key is unset. For example, 0 or -5 gives 15, and 40
                // gives 40.
                var fileMaxSizeInMegaByte = preferences.GetPreference("file-service-max-size-mb", 0);

                if (fileMaxSizeInMegaByte <= 0)
                {
                    return DefaultFileMaxSizeInMegaByte;
                }

                return fileMaxSizeInMegaByte;
            }
        }
    }
}
