/*
 * Gives the last login time of a named user or of the current user as a nullable value, deferred
 * through Lazy.
 */
using System;

namespace Domain.Services
{
    public interface IUserLogin
    {
        Lazy<DateTime?> GetLastLoginForUser(string userName);
        Lazy<DateTime?> GetLastLoginForCurrentUser();
    }
}
