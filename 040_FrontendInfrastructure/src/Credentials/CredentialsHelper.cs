/*
 * Saves, loads and deletes a password in the Windows credential store through the
 * CredentialManagement library, keyed by a target string built from the username and server. All
 * three operations build the target with CreateTarget, so a password is found or removed only with
 * the same username and server pair used to save it. Each call creates and disposes its own
 * Credential, so no state is shared between calls.
 */
namespace Frontend.Infrastructure.Credentials
{
    using CredentialManagement;
    using System.Security;

    public class CredentialsHelper : ICredentialsHelper
    {
        /// <summary>
        /// The URI prefix used by galtenix. (The "galtenix://" part of "galtenix://username@server")
        /// </summary>
        private const string UriPrefix = "galtenix://";
        
        /// <summary>
        /// Save the credentials.
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">a SecureString password</param>
        /// <param name="server">The server URL</param>
        /// <returns>Returns True if the save operation passed.</returns>
        public bool SaveCredentials(string username, SecureString password, string server)
        {
            using (var cred = new Credential())
            {
                cred.Target = this.CreateTarget(server, username); // Mandatory
                cred.Username = username; // Optional
                cred.SecurePassword = password; // Optional
                // LocalComputer keeps the entry on this machine beyond the current logon session,
                // unlike Session.
                cred.PersistanceType = PersistanceType.LocalComputer; // Optional

                // There are 3 different persitancetypes:
                // - LocalComputer:				Saved on the local machine and not physically moved with the user
                // - Session:					Saved on the local machine and kept until the user logs off
                // - Enterprise:				Saved in the domain and synced when possible. Requires a domain.
                return cred.Save();
            }
        }

        /// <summary>
        /// Retrieve saved credentials from Windows Credential Manager using the server and username.
        /// </summary>
        /// <param name="server">URL to the server</param>
        /// <param name="username">Username</param>
        /// <returns>UserPass object</returns>
        public UserPass RetrieveCredentials(string server, string username)
        {
            using (var cred = new Credential())
            {
                cred.Target = this.CreateTarget(server, username);

                // When no entry exists for the target, an empty SecureString is returned instead
                // of null, so UserPass.CompleteCredentials reports false for a missing entry.
                if (cred.Load() == false)
                {
                    // Credentials not found
                    return new UserPass { Password = new SecureString() };
                }

                // Only the password is passed back; the stored username is not copied into the
                // result.
                return new UserPass { Password = cred.SecurePassword };
            }
        }

        /// <summary>
        /// Remove saved credentials from the Windows Credentials Management tool.
        /// </summary>
        /// <param name="server">The server URL</param>
        /// <param name="username">Username</param>
        public void RemoveCredentials(string server, string username)
        {
            using (var cred = new Credential())
            {
                cred.Target = this.CreateTarget(server, username);
                // Delete's result is not returned, so the caller cannot tell whether an entry
                // existed.
                cred.Delete();
            }
        }

        /// <summary>
        /// Gets the stored credential "Target" string based on the server URL and the username.
        /// The target consists of the galtenix URL and the username in the format: galtenix://username@server
        /// </summary>
        /// <param name="server">The server URL.</param>
        /// <param name="username">Username</param>
        /// <returns>Target string</returns>
        private string CreateTarget(string server, string username)
        {
            // Plain concatenation with no escaping, so an "@" inside the username or server ends
            // up inside the target as is.
            return UriPrefix + username + "@" + server;
        }
    }
}
