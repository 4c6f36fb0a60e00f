/*
 * Looks up a user's most recent login time in the user_log table, wrapping each lookup in a Lazy
 * so that no query runs until the value is read.
 */
using System;
using Infrastructure.Data;

namespace Domain.Services
{
    public class UserLogin : IUserLogin
    {
        private readonly ISqlExecuter executer;
        private readonly GetCurrentUserName currentUserName;
        
        public UserLogin(ISqlExecuter executer, GetCurrentUserName currentUserName)
        {
            this.executer = executer;
            this.currentUserName = currentUserName;
        }

        public Lazy<DateTime?> GetLastLoginForUser(string userName)
        {
            return new Lazy<DateTime?>(() => GetLastLogin(userName));
        }

        /// <summary>
        /// The current user name is fetched inside the lambda, so it is resolved when Value is
        /// first read, not when this method returns.
        /// </summary>
        public Lazy<DateTime?> GetLastLoginForCurrentUser()
        {
            return new Lazy<DateTime?>(() => GetLastLogin(currentUserName()));
        }

        private DateTime? GetLastLogin(string userName)
        {
            var sql = "SELECT MAX(login_time) FROM user_log l WHERE l.username=:user";
            return executer.Query(sql).Arg("user", userName).ExecuteScalar<DateTime?>();
        }
    }
}
