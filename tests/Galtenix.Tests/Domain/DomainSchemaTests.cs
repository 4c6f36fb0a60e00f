using System;
using System.IO;
using Npgsql;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Job L4: the domain schema that ships in 012_Domain/db loads into PostgreSQL, with the read
    // views and tree closures the services' SQL joins.
    public class DomainSchemaTests
    {
        [Fact]
        public void Schema_loads_and_the_room_level_closure_holds_every_descendant()
        {
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG")
                ?? throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run)");
            var schemaName = "domain_test_" + Guid.NewGuid().ToString("N");
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                Execute(connection, $"CREATE SCHEMA {schemaName}; SET search_path TO {schemaName};");
                try
                {
                    Execute(connection, File.ReadAllText(FindSchemaFile()));
                    Execute(connection,
                        "INSERT INTO room_function_structure (id, project_id, parent, name) VALUES (1, 'p', NULL, 'A'), (2, 'p', 1, 'B'), (3, 'p', 2, 'C');" +
                        "INSERT INTO occurrence (occurrence_id, quantity) VALUES (7, 2);");

                    Assert.Equal(2L, Scalar(connection, "SELECT count(*) FROM room_function_structure_tree_helper WHERE parent_id = 1"));
                    Assert.Equal(0L, Scalar(connection, "SELECT count(*) FROM room_function_structure_tree_helper WHERE parent_id = 3"));
                    Assert.Equal(2, Scalar(connection, "SELECT quantity FROM purchase_occurrence_view WHERE occurrence_id = 7"));
                }
                finally
                {
                    Execute(connection, $"DROP SCHEMA {schemaName} CASCADE;");
                }
            }
        }

        private static string FindSchemaFile()
        {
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
    }
}
