/*
 * Base for project builders: subclasses decide how projects and app data are built, while the
 * shared members load the current user and run the project listing query.
 */
using System.Collections.Generic;
using System.Security;
using Domain;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Services
{
    using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
    public abstract class ProjectBuilder : IProjectBuilder
    {
        public abstract List<ProjectBase> GetSelectedProjects(BaseAppData appData, User currentUser, cSQLConnection connection);

        public abstract BaseAppData GetAppData(cSQLConnection connection, string selectedServer, string selectedDatabase, User user);

        public User GetCurrentUser(string username, SecureString password, ISqlConnection connection)
        {
            var sqlExecuter = new SqlExecuterWithConnection(connection);
            // The reader, the persister and LoadUser all use one executer, so every user lookup
            // goes through the same connection.
            return new UserBuilder(new UserDataReader(sqlExecuter), new UserDataPersister(sqlExecuter)).LoadUser(username, password, sqlExecuter);
        }

        public CSQLQuery GetProjectQuery(cSQLConnection connection)
        {
            // The database function can_see_this_project(id) filters the rows, and the results are
            // ordered by id.
            var qry = CSQLQuery.ExecuteQuery(connection, "SELECT id, name, constructor FROM project WHERE can_see_this_project(id) ORDER BY id;");
            if (!qry.Success)
            {
                // Null marks a failed query, which PluginProjectBuilder turns into an empty list.
                return null;
            }

            return qry;
        }
    }
}
