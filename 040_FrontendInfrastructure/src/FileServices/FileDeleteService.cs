/*
 * Wraps the generated delete client, pointing it at the base URL with "/FileDelete" appended and
 * using the binding built by FileServiceBase.
 */
using System;
using System.ServiceModel;
using Torvoza.Galtenix.Fileservice.Delete;

namespace Frontend.Infrastructure.FileServices
{
    public class FileDeleteService : FileServiceBase
    {
        public FileDeleteService(string baseUrl)
            : base(baseUrl)
        {
            // The base constructor runs first, so Binding is already set when the client is
            // created below.
            var endpoint = new EndpointAddress(new Uri(baseUrl + "/FileDelete"));
            Client = new FileDeletePortTypeClient(Binding, endpoint);
        }

        public bool Delete(int fileId, string tableType, string server, string database, string username, string md5Password)
        {
            return ((FileDeletePortTypeClient)Client).delete(fileId, tableType, server, database, username, md5Password);
        }
    }
}
