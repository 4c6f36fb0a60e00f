/*
 * Loads session data over SQL connections: the current user from a name and a SecureString
 * password, the application data for a chosen server and database, and the selected projects.
 * GetAppData takes a User and GetSelectedProjects takes a BaseAppData, so a user is needed before
 * the app data, and the app data before the projects.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Domain;
using Infrastructure.Data;

namespace Torvoza.Galtenix.Services
{
    public interface IProjectBuilder
    {
        List<ProjectBase> GetSelectedProjects(BaseAppData appData, User currentUser, cSQLConnection connection);
        BaseAppData GetAppData(cSQLConnection connection, String selectedServer, String selectedDatabase, User user);
        User GetCurrentUser(string username, System.Security.SecureString password, ISqlConnection connection);
    }
}
