using System;
using System.IO;
using System.Linq;
using System.Security;
using Domain;
using Npgsql;
using Torvoza.Galtenix.Services;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// Jobs D1/R2/A1 (log in, pick a project): what LoginViewModel.Connect runs, through the plug-ins'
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
                Execute(server.ConnectionString, "DELETE FROM users");
                var connection = new Torvoza.Galtenix.SQL.cSQLConnection();
                Assert.True(connection.ConnectAllParams("prisatra", server.Username, password, server.Host, server.Port, server.Database));

                Assert.Null(new PluginProjectBuilder().GetCurrentUser(server.Username, password, connection));
                connection.Close();
            });
        }

        private static void WithLoginDatabase(Action<NpgsqlConnectionStringBuilder, SecureString> test)
        {
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG");
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run).");
            // Own unpooled, unenlisted connections: a pooled one another test left inside a transaction would refuse CREATE DATABASE.
            var admin = new NpgsqlConnectionStringBuilder(connectionString) { Pooling = false, Enlist = false };
            var database = "core_login_" + Guid.NewGuid().ToString("N");
            var server = new NpgsqlConnectionStringBuilder(connectionString) { Database = database, Pooling = false, Enlist = false };
            Execute(admin.ConnectionString, $"CREATE DATABASE {database}");
            try
            {
                Execute(server.ConnectionString, System.IO.File.ReadAllText(FindSchemaFile()));
                Execute(server.ConnectionString,
                    $"INSERT INTO users (username, first_name, last_name, email, room_rights, equipment_rights) VALUES ('{server.Username}', 'Kari', 'Nordmann', 'kari@example.org', 1, 3);" +
                    "INSERT INTO project (id, name, constructor) VALUES ('P2', 'Beta', 'B'), ('P1', 'Alpha', 'A');");
                var password = new SecureString();
                foreach (var c in server.Password ?? string.Empty)
                    password.AppendChar(c);
                test(server, password);
            }
            finally
            {
                NpgsqlConnection.ClearAllPools();
                Execute(admin.ConnectionString, $"SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = '{database}' AND pid <> pg_backend_pid()");
                Execute(admin.ConnectionString, $"DROP DATABASE IF EXISTS {database}");
            }
        }

        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        private static string FindSchemaFile()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "012_Domain", "db", "domain-schema.sql");
                if (System.IO.File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException("012_Domain/db/domain-schema.sql");
        }
    }
}
