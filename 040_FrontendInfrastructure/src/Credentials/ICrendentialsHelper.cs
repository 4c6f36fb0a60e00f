using System.Security;

namespace Frontend.Infrastructure.Credentials
{
    /// <summary>
    /// Contract for keeping per-server sign-in details; lookups and removal take server first, then
    /// username, unlike the save call.
    /// </summary>
    public interface ICredentialsHelper
    {
        /// <summary>
        /// Save user Credentials to Credential Manager
        /// </summary>
        /// <returns>true if the Credential Save was Successfull</returns>
        bool SaveCredentials(string username, SecureString password, string server);

        /// <summary>
        /// Returns the stored UserPass for this server and user.
        /// </summary>
        UserPass RetrieveCredentials(string server, string username);

        void RemoveCredentials(string server, string username);
    }
}
