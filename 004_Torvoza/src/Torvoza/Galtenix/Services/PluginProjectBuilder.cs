/*
 * Lists the projects the current user may see by running the base project query and turning each
 * row into a ProjectBase tied to the given app data.
 */
using System.Collections.Generic;
using System.Data;
using Domain;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Services
{
    public class PluginProjectBuilder : ProjectBuilder
    {
        public override List<ProjectBase> GetSelectedProjects(BaseAppData appData, User currentUser, cSQLConnection connection)
        {
            var query = GetProjectQuery(connection);
            // A failed query gives an empty list rather than null, so callers can iterate without
            // a check.
            if (query == null)
            {
                return new List<ProjectBase>();
            }

            var projects = new List<ProjectBase>();
            foreach (DataRow row in query)
            {
                // Passes the columns in the order constructor, id, name, each converted with
                // DBUtil.FromDbString.
                projects.Add(new ProjectBase(Infrastructure.Data.DBUtil.FromDbString(row["constructor"]), Infrastructure.Data.DBUtil.FromDbString(row["id"]), Infrastructure.Data.DBUtil.FromDbString(row["name"]), appData));
            }

            return projects;
        }

        public override BaseAppData GetAppData(cSQLConnection connection, string selectedServer, string selectedDatabase, User user) => new BaseAppData(connection, selectedServer, selectedDatabase, user);
    }
}
