/*
 * Holds the SecureString password returned by CredentialsHelper.RetrieveCredentials and reports
 * whether it holds anything usable.
 */
namespace Frontend.Infrastructure.Credentials
{
    using System.Security;

    /// <summary>
    /// Custom UserPass object to hold the credentials. 
    /// 
    /// Used to limit scope of the sensitive SecureString password.
    /// </summary>
    public sealed class UserPass
    {
        /// <summary>
        /// Gets or sets the secure password.
        /// </summary>
        /// <value>
        /// The secure password.
        /// </value>
        public SecureString Password { get; set; }

        /// <summary>
        /// Determines whether the password is set up.
        /// </summary>
        /// <value>
        /// true if a password is set up; otherwise, false.
        /// </value>
        public bool CompleteCredentials()
        {
            // A null password and a zero-length one both count as incomplete; RetrieveCredentials
            // returns the empty case when nothing was stored.
            return this.Password != null && this.Password.Length > 0;
        }
    }
}
