/*
 * Settings for file service calls: server, database, credentials, service URL and maximum file
 * size in megabytes.
 */
namespace Infrastructure.FileService
{
	public interface IFileServicePreferences
	{
		string ServerName { get; }

		string DatabaseName { get; }

		string UserName { get; }

		string Password { get; }

		string FileServiceUrl { get; }

		int FileMaxSizeInMegaByte { get; }
	}
}
