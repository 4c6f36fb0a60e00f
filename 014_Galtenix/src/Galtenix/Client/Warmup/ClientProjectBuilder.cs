/*
 * Builds client-side Project objects from the rows of the base class's project query, and creates
 * the AppData those projects receive.
 */
using System.Collections.Generic;
using System.Data;
using Domain;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.SQL;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;
using DBUtil = Infrastructure.Data.DBUtil;

namespace Galtenix.Client.Warmup
{
    public class ClientProjectBuilder : ProjectBuilder
    {
        /// <summary>
        /// Returns an empty list when GetProjectQuery yields null. Each row must supply
        /// constructor, id and name columns. appData is cast to AppData, so any other BaseAppData
        /// subtype throws InvalidCastException, while objects from GetAppData below fit.
        /// </summary>
        public override List<ProjectBase> GetSelectedProjects(BaseAppData appData, User currentUser, cSQLConnection connection)
        {
            CSQLQuery query = GetProjectQuery(connection);
            if (query == null)
            {
                return new List<ProjectBase>();
            }

            List<ProjectBase> projectBaseList = new List<ProjectBase>();

            foreach (DataRow row in query)
            {

                projectBaseList.Add(new Project(DBUtil.FromDbString(row["constructor"]), DBUtil.FromDbString(row["id"]), DBUtil.FromDbString(row["name"]), (AppData)appData));
            }

            return projectBaseList;
        }

        public override BaseAppData GetAppData(cSQLConnection connection, string selectedServer, string selectedDatabase, User user)
        {
            return new AppData(connection, selectedServer, selectedDatabase, user);
        }
    }
}
