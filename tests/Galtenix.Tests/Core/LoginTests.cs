using System;
using System.IO;
using System.Linq;
using System.Security;
using Domain;
using Galtenix.Tests.Infrastructure;
using Npgsql;
using Torvoza.Galtenix.Services;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// Log in, pick a project: what LoginViewModel.Connect runs, through the plug-ins'
    /// PluginProjectBuilder, on a fresh database with the domain schema (server from GALTENIX_TEST_PG).
    /// Connect itself can't run under Mono: BaseAppData and ProjectBase use WPF types.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void Login_reads_the_user_with_its_rights_and_the_visible_projects()
        {
            WithLoginDatabase((server, password) =>
            {
                var connection = new Torvoza.Galtenix.SQL.cSQLConnection();
                Assert.True(connection.ConnectAllParams("prisatra", server.Username, password, server.Host, server.Port, server.Database), connection.Error?.ToString());
                var builder = new PluginProjectBuilder();

                User user = builder.GetCurrentUser(server.Username, password, connection);
                Assert.NotNull(user);
                Assert.Equal("Kari", user.FirstName);
                Assert.True(user.RoomRights.HasWritePermission());
                Assert.False(user.EquipmentRights.HasWritePermission());

                // The projects the user may see (can_see_this_project), in id order; GetSelectedProjects
                // makes a ProjectBase of each row (ProjectBase itself holds WPF image types Mono can't load).
                var query = builder.GetProjectQuery(connection);
                Assert.NotNull(query);
                Assert.Equal(2, query.RowCount);
                Assert.Equal("P1", query.FieldGetStringByName("id"));
                Assert.Equal("Alpha", query.FieldGetStringByName("name"));
                query.Skip();
                Assert.Equal("P2", query.FieldGetStringByName("id"));
                connection.Close();
            });
        }

        [Fact]
        public void A_role_without_a_users_row_gets_no_user()
        {
            WithLoginDatabase((server, password) =>
            {
                TestDatabase.Execute(server.ConnectionString, "DELETE FROM users");
                var connection = new Torvoza.Galtenix.SQL.cSQLConnection();
                Assert.True(connection.ConnectAllParams("prisatra", server.Username, password, server.Host, server.Port, server.Database));

                Assert.Null(new PluginProjectBuilder().GetCurrentUser(server.Username, password, connection));
                connection.Close();
            });
        }

        private static void WithLoginDatabase(Action<NpgsqlConnectionStringBuilder, SecureString> test)
        {
            TestDatabase.WithOwnDatabase("core_login_", server =>
                $"INSERT INTO users (username, first_name, last_name, email, room_rights, equipment_rights) VALUES ('{server.Username}', 'Kari', 'Nordmann', 'kari@example.org', 1, 3);" +
                "INSERT INTO project (id, name, constructor) VALUES ('P2', 'Beta', 'B'), ('P1', 'Alpha', 'A');", test);
        }
    }
}
