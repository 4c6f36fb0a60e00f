using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Infrastructure;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The Midafen/TDB windows (TdbViewWindow over 003 TdbManager, the Tdb* classes, 021's lists and maintenance
    // windows, 060's Midafen dialogs and writers, 062/050's import) read and write the tdb_* tables and functions of the
    // domain schema. Under Mono the path stops at those classes (they hold a Project, whose ProjectBase has a WPF field),
    // so their SQL texts are read from the compiled code and run against the domain schema (server of GALTENIX_TEST_PG).
    public class VoTdbSqlTests
    {
        [Fact]
        public void The_compiled_TDB_statements_find_their_tables_columns_and_functions()
        {
            // Every statement text naming a tdb_ table or function, explained (nothing runs).
            var statements = Statements(@"\btdb_[a-z_]+|_tdb_");
            var result = default((List<string> Failures, int Ran));
            WithDatabase((vo, connection) => result = Check(vo, statements, "EXPLAIN ", t => false));

            Assert.Empty(result.Failures);
            Assert.True(result.Ran > 90, result.Ran + " of " + statements.Count + " statements explained");
        }

        [Fact]
        public void A_saved_system_and_component_are_numbered_and_listed_under_their_classification()
        {
            WithDatabase((vo, connection) =>
            {
                // TdbSystem.Save / TdbComponent.Save: ids from the sequences, inserted without run numbers.
                Run(connection, "INSERT INTO tdb_system_classification (id, parent, name, system_number) VALUES (1, NULL, 'Ventilation', '360'), (2, 1, 'Supply air', '361');" +
                    "INSERT INTO tdb_component_classification (classification, name) VALUES ('JV', 'Fan');" +
                    "INSERT INTO tdb_contract (project_id, no, name) VALUES ('P1', 'K1', 'HVAC');");
                var system = Insert(vo, connection, "TdbSystem", "tdb_system_id_seq", 2, "P1", "Unit 1", null, null, null, null, null, null, "K1", null, null, null, null, null, null, null, null, null);
                var component = Insert(vo, connection, "TdbComponent", "tdb_component_id_seq", null, "JV", system, "Fan 1", null, null, 1, null, true, null, null, null, "K1", null, null, null, null, "P1", null, null, null, null, null);
                Run(connection, "INSERT INTO tdb_file (fileid, document_name, project_id) VALUES (7, 'fan.pdf', 'P1'); INSERT INTO tdb_component_file_map VALUES (7, " + component + ");");

                // The system tree's systems of a classification (TdbSystemLevelItemFactory.Query, unfiltered).
                var tree = string.Concat(CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TdbSystemLevelItemFactory", "get_Query", (m, il, i) => true)
                    .Where(t => t.Length > 1 && !t.Contains("ILIKE")));
                var systems = Rows(vo, tree, "P1", 2);
                Assert.Equal(("361.1", "361", "K1 - HVAC", true), ((string)systems.Single()["system_number"], (string)systems.Single()["classification_number"], (string)systems.Single()["contract_text"], (bool)systems.Single()["editable"]));

                // The list of the top classification with the ones below it (TdbManager.GetComponentsByClassification).
                var byClassification = Sql("TdbManager", "GetComponentsByClassification", "SELECT");
                var components = Rows(vo, byClassification, 1, "P1", "", true);
                Assert.Equal(("361.1-JV1", "Fan", 1), ((string)components.Single()["component_number"], (string)components.Single()["classification_name"], (int)components.Single()["document_count"]));
                Assert.Empty(Rows(vo, byClassification, 1, "P1", "", false));

                // A user limited to another contract may no longer edit them.
                Run(connection, "INSERT INTO tdb_contract_user_map VALUES ('P1', 'K2', current_user)");
                Assert.False((bool)Rows(vo, tree, "P1", 2).Single()["editable"]);
            });
        }

        // Runs the insert of a Tdb class's Save with the id it takes from the sequence first; returns the id.
        private static int Insert(Torvoza.Galtenix.SQL.cSQLConnection vo, NpgsqlConnection connection, string className, string sequence, params object[] values)
        {
            int id;
            using (var command = new NpgsqlCommand("SELECT nextval('" + sequence + "')", connection))
                id = Convert.ToInt32(command.ExecuteScalar());
            var insert = Sql(className, "Save", "INSERT");
            Assert.True(CSQLQuery.ExecuteNoneQuery(vo, insert, new object[] { id }.Concat(values).ToArray()), insert);
            return id;
        }

        private static void Run(NpgsqlConnection connection, string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        internal static void WithDatabase(Action<Torvoza.Galtenix.SQL.cSQLConnection, NpgsqlConnection> test)
        {
            // The domain schema (WithOwnDatabase) and the ORM's own tables (data_type, which the IFC writers join).
            WithConnection("vo_tdb_", InfrastructureSchema(), (vo, server) =>
            {
                using (var connection = new NpgsqlConnection(server.ConnectionString))
                {
                    connection.Open();
                    test(vo, connection);
                }
            });
        }
    }
}
