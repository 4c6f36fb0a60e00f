/*
 * Deletes a stored file through the file delete service, passing the project's host, database and
 * user credentials with each call.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Fileservice
{
    public class FileDeleteManager : FileManager
    {
        private readonly FileDeleteService service;
        public FileDeleteManager(IProject project) : base(project)
        {
            service = new FileDeleteService(FileServiceUrl);
        }

        public bool Delete(int id, string fileTable)
        {
            // When the service is not connected this returns false without calling it.
            return service.Connected && service.delete(id, fileTable, Host, DB, Username, Password);
        }
    }
}
