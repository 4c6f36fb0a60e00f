/*
 * Base for file service clients: gathers server, database, user name and MD5-hashed password from
 * the project, and fails construction when the file-service-url2 preference is empty, so no
 * subclass exists without a service URL.
 */
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Fileservice
{
    public abstract class FileManager
    {
        protected FileManager(IProject project)
        {
            Host = project.ServerName;
            DB = project.DatabaseName;
            Username = project.CurrentUser.UserName;
            Password = Utils.MD5(project.CurrentUser.Password);
            FileServiceUrl = project.GetPreferenceValue("file-service-url2");
            if (string.IsNullOrEmpty(FileServiceUrl))
            {
                throw new System.ApplicationException("file-service-url2 not set in preference table");
            }
        }

        protected string Host { get; set; }
        protected string DB { get; set; }
        protected string Username { get; set; }
        protected string Password { get; set; }
        protected string FileServiceUrl { get; private set; }
    }
}
