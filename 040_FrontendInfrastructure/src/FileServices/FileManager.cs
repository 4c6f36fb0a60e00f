/*
 * Base for the file managers: stores the preferences and refuses construction when FileServiceUrl
 * is null or empty.
 */
using System;

namespace Frontend.Infrastructure.FileServices
{
    public abstract class FileManager
    {
        protected FileManager(IFileServicePreferences preferences)
        {
            Preferences = preferences;

            // Reading FileServiceUrl queries the preferences here, and FileServicePreferences
            // throws when neither URL key is set.
            if (string.IsNullOrEmpty(Preferences.FileServiceUrl))
            {
                throw new ArgumentNullException("preferences", "FileServiceUrl not set");
            }
        }

        protected IFileServicePreferences Preferences { get; private set; }
    }
}
