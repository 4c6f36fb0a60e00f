/*
 * Base for file service managers: it keeps the preferences and throws ApplicationException during
 * construction when FileServiceUrl is null or empty.
 */
using System;

namespace Infrastructure.FileService
{
	public abstract class FileManager  
	{
		protected FileManager(IFileServicePreferences preferences)
		{
			Preferences = preferences;

			if (String.IsNullOrEmpty(Preferences.FileServiceUrl))
			{
				throw new ApplicationException("FileServiceUrl is null");
			}
		}

		protected IFileServicePreferences Preferences { get; private set; }
	}
}
