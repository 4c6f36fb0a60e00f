/*
 * Loads the shipped domain schema SQL into a fresh PostgreSQL schema for each test and runs the
 * code's queries against it. WithSchema opens a connection from an environment variable, creates a
 * uniquely named schema, points search_path at it, and runs the schema file found by walking up
 * from the test binaries. It then calls the test body and drops the schema in finally. Execute,
 * Scalar and Column wrap NpgsqlCommand for seeding rows and reading results. One test finds every
 * IDynCacheSettings implementation by reflection and runs its four layout queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain.DynGui;
using Npgsql;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // The domain schema (and the form layouts of the data sheets) that ships in 012_Domain/db loads
    // into PostgreSQL, with the read views, tree closures and form layout tables the code queries.
    public class DomainSchemaTests
    {
        [Fact]
        public void Schema_loads_with_the_room_level_closure_numbers_and_depths()
        {
            WithSchema(connection =>
            {
                Execute(connection,
                    "INSERT INTO room_function_structure (id, project_id, parent, no, name) VALUES (1, 1, NULL, '1', 'A'), (2, 1, 1, '2', 'B'), (3, 1, 2, '05', 'C');" +
                    "INSERT INTO occurrence (occurrence_id, quantity) VALUES (7, 2);");

                // Rows 1, 2 and 3 form a chain. Parent 1 has two closure rows, so grandchildren
                // count as well as children. Leaf 3 has none, so no row pairs a node with itself.
                // count(*) is bigint, hence 2L.
                Assert.Equal(2L, Scalar(connection, "SELECT count(*) FROM room_function_structure_tree_helper WHERE parent_id = 1"));
                Assert.Equal(0L, Scalar(connection, "SELECT count(*) FROM room_function_structure_tree_helper WHERE parent_id = 3"));
                // The expected values must match the type Npgsql returns. The plain int 2 only
                // equals the result if quantity comes back as an integer, not bigint or numeric.
                Assert.Equal(2, Scalar(connection, "SELECT quantity FROM purchase_occurrence_view WHERE occurrence_id = 7"));
                // The select attributes of RoomLevelMapper.
                Assert.Equal("1.2.05 C", Scalar(connection, "SELECT full_room_level_no_and_name(3)"));
                // The full number joins the chain's numbers from the root with dots, keeping '05'
                // as text, then adds the last name. The depth of the third level is 3.
                Assert.Equal(3, Scalar(connection, "SELECT room_level_depth(3)"));
            });
        }

        [Fact]
        public void Every_form_layout_query_runs_on_the_schema()
        {
            // Every concrete IDynCacheSettings is created through its parameterless constructor,
            // so a new one is covered without editing this test. Activator throws for one that
            // lacks such a constructor.
            var settings = typeof(IDynCacheSettings).Assembly.GetTypes()
                .Where(t => typeof(IDynCacheSettings).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(t => (IDynCacheSettings)Activator.CreateInstance(t))
                .ToList();
            // Without this check, finding no types would let the loop below pass without running
            // anything.
            Assert.NotEmpty(settings);

            WithSchema(connection =>
            {
                foreach (var s in settings)
                {
                    foreach (var query in new[] { s.FlagQuery, s.GroupQuery, s.GroupElementQuery, s.FieldQuery })
                    {
                        // ExecuteNonQuery is enough here. Each query only has to parse and run
                        // against the schema, and its rows are not read.
                        Execute(connection, query);
                    }
                }
            });
        }

        [Fact]
        public void Room_data_sheet_tabs_are_limited_to_the_users_flag_map()
        {
            WithSchema(connection =>
            {
                Execute(connection, "INSERT INTO rfp_flag (flag_no, name) VALUES ('10', 'General'), ('20', 'Technical');");
                var query = new RDSCacheSettings().FlagQuery;

                // With flags but no rows in user_rfp_flag_map, both tabs are enabled.
                Assert.Equal(new[] { true, true }, Column<bool>(connection, query, "enable"));

                Execute(connection, "INSERT INTO user_rfp_flag_map (username, flag_no) VALUES (current_user, '20'), ('other', '10');");

                // Once the current user has a map row, only mapped flags stay enabled. Flag 20 is
                // mapped to current_user, while flag 10 is mapped only to another user, so it
                // turns off.
                Assert.Equal(new[] { false, true }, Column<bool>(connection, query, "enable"));
            });
        }

        private static void WithSchema(Action<NpgsqlConnection> test)
        {
            // There is no default connection string, and the run fails with a readable message
            // when the variable is unset.
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG")
                ?? throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run)");
            // A GUID in "N" form is hex digits only, so the name is a valid unquoted identifier.
            // Each run gets its own name, so tests can share one database.
            var schemaName = "domain_test_" + Guid.NewGuid().ToString("N");
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                // search_path sends the schema file's unqualified names into the new schema. It
                // applies to this connection only, so the schema file, the test body and the drop
                // must all use this connection.
                Execute(connection, $"CREATE SCHEMA {schemaName}; SET search_path TO {schemaName};");
                try
                {
                    Execute(connection, File.ReadAllText(FindSchemaFile()));
                    test(connection);
                }
                finally
                {
                    // CASCADE removes everything the schema file created. It runs in finally, so
                    // it happens even when the test body throws.
                    Execute(connection, $"DROP SCHEMA {schemaName} CASCADE;");
                }
            }
        }

        private static string FindSchemaFile()
        {
            // Walks up from the output folder to the first ancestor that holds the schema file,
            // and throws after passing the root without finding it.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "012_Domain", "db", "domain-schema.sql");
                if (File.Exists(path))
                {
                    return path;
                }
            }

            throw new FileNotFoundException("012_Domain/db/domain-schema.sql");
        }

        private static void Execute(NpgsqlConnection connection, string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private static object Scalar(NpgsqlConnection connection, string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        private static List<T> Column<T>(NpgsqlConnection connection, string sql, string column)
        {
            var result = new List<T>();
            using (var command = new NpgsqlCommand(sql, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The indexer returns object and the cast unboxes it, so T must be the
                    // column's exact type, such as bool for enable.
                    result.Add((T)reader[column]);
                }
            }

            return result;
        }
    }
}
