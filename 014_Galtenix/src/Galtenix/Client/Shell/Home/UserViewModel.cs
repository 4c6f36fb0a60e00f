/*
 * Represents one row of the user list. Online and LastLogin raise change notifications, so
 * in-place updates refresh the row, and the last-login text is derived from LastLogin.
 */
using System;
using System.Linq.Expressions;
using Frontend.WPF.ViewModel;
using Languages;

namespace Galtenix.Client.Shell.Home
{
    internal class UserViewModel : ViewModelBase
    {
        private bool online;
        private DateTime? lastLogin;

        public UserViewModel(string username)
        {
            Username = username;
        }

        public string Username { get; }

        public bool Online
        {
            get => online;
            set
            {
                online = value;
                Notify(() => Online);
            }
        }

        /// <summary>
        /// Has no notification; it is set once in the object initializer.
        /// </summary>
        public string Name { get; set; }

        public DateTime? LastLogin
        {
            get => lastLogin;
            set
            {
                lastLogin = value;
                Notify(() => LastLogin);
                // LastLoginString is derived from LastLogin, so it is notified together with it.
                Notify(() => LastLoginString);
            }
        }

        public string LastLoginString
        {
            get
            {
                // Gives the translated label, then the long date and short time in the current
                // culture. When there is no login, the result is an empty string.
                if (lastLogin.HasValue)
                    return Language.GetLang("LANG_LAST_LOGIN") + ": " + lastLogin.Value.ToLongDateString() + " " + lastLogin.Value.ToShortTimeString();

                return string.Empty;
            }
        }
    }
}
