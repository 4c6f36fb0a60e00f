/*
 * Deletes a stored file by id through the file service's delete endpoint, sending the server,
 * database, user and password taken from preferences.
 */
namespace Frontend.Infrastructure.FileServices
{
    public class FileDeleteManager : FileManager
    {
        private readonly FileDeleteService service;
        
        public FileDeleteManager(IFileServicePreferences preferences)
            : base(preferences)
        {
            service = new FileDeleteService(Preferences.FileServiceUrl);
        }

        public bool Delete(int id, string fileTable)
        {
            // When the client is not Created or Opened, no remote call is made and false is
            // returned.
            return service.Connected && service.Delete(id, fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password);
        }
    }
}
