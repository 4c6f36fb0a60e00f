/*
 * Saves passwords through CredentialsHelper and reads them back by server and user name.
 * SecureString is turned into text only to compare.
 */
using System.Security;
using Frontend.Infrastructure.Credentials;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // Remembered sign-in details per server and user (CredentialsHelper).
    public class CredentialsTests
    {
        /// <summary>
        /// Builds the SecureString from a managed string, one character at a time.
        /// </summary>
        internal static SecureString Secure(string text)
        {
            var s = new SecureString();
            foreach (var c in text) s.AppendChar(c);
            return s;
        }

        /// <summary>
        /// NetworkCredential is used only to turn the SecureString back into a string for
        /// comparison.
        /// </summary>
        private static string Plain(SecureString s) => new System.Net.NetworkCredential(string.Empty, s).Password;

        [Fact]
        public void Saved_password_is_found_again_for_the_same_server_and_user_only()
        {
            ICredentialsHelper helper = new CredentialsHelper();

            Assert.True(helper.SaveCredentials("anna", Secure("pw1"), "db.example"));
            Assert.True(helper.SaveCredentials("ben", Secure("pw2"), "db.example"));

            Assert.Equal("pw1", Plain(helper.RetrieveCredentials("db.example", "anna").Password));
            Assert.Equal("pw2", Plain(helper.RetrieveCredentials("db.example", "ben").Password));
            // An unknown server and user pair gives an empty password rather than null, so
            // Password can be read without a null check.
            Assert.Equal(string.Empty, Plain(helper.RetrieveCredentials("other.example", "anna").Password));
        }

        [Fact]
        public void Removed_credentials_give_an_empty_password()
        {
            var helper = new CredentialsHelper();
            helper.SaveCredentials("carl", Secure("secret"), "srv");

            helper.RemoveCredentials("srv", "carl");

            var result = helper.RetrieveCredentials("srv", "carl");
            Assert.NotNull(result.Password);
            // Removal gives the same result: a non-null SecureString of length 0.
            Assert.Equal(0, result.Password.Length);
        }
    }
}
