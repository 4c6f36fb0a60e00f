using System.Linq;

namespace Infrastructure
{
    /// <summary>
    /// The rule a new password must meet (the change-password dialogs and the log-in's check of the
    /// current one): at least 6 characters, no space, only ASCII characters, and at least three of
    /// the four kinds upper-case letter, lower-case letter, digit and other character.
    /// </summary>
    public class PasswordCheck
    {
        public bool IsStrongPassword(string password)
        {
            if (password == null || password.Length < 6 || password.Contains(' ') || password.Any(c => c > 127))
                return false;

            int kinds = (password.Any(char.IsUpper) ? 1 : 0)
                + (password.Any(char.IsLower) ? 1 : 0)
                + (password.Any(char.IsDigit) ? 1 : 0)
                + (password.Any(c => !char.IsLetterOrDigit(c)) ? 1 : 0);
            return kinds >= 3;
        }
    }
}
