/*
 * Runs the SQL texts that ExistingArticleManager and TdbMaintenanceView hold in the compiled code
 * on the database VoTdbSqlTests.WithDatabase hands over, and checks the rows they return. Each
 * test first seeds rows with a plain Npgsql command on the second connection, then runs the
 * statement through the VO connection with VoDatabase.Rows. The maintenance statement is put
 * together from its string pieces here, since the view builds it by joining them.
 */
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Npgsql;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The existing equipment view (ExistingEquipmentView, whose Init loads its list through the manager's GetAll and
    // counts through GetNoItems) on the domain schema (server of GALTENIX_TEST_PG). VO windows can't be made here: the
    // SQL texts are read from the compiled code.
    public class VoExistingEquipmentViewTests
    {
        [Fact]
        public void The_views_list_holds_the_projects_existing_items_with_their_image_count_room_and_planned_article()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                using (var command = new NpgsqlCommand(
                    "INSERT INTO room (id, room_func_no, name, level) VALUES (7, '1.01', 'Office', 1);" +
                    "INSERT INTO article (article_id, article_func_no, name, price) VALUES (3, 'A-3', 'Desk', 120);" +
                    "INSERT INTO article_existing_equipment (id, project_id, article_name, room_id, article_id) VALUES " +
                    "(5, 'P1', 'Old desk', 7, 3), (6, 'P1', 'Chair', NULL, NULL), (8, 'P2', 'Lamp', NULL, NULL);" +
                    "INSERT INTO existing_article_image (existing_article_id) VALUES (5), (5);", connection))
                    command.ExecuteNonQuery();

                // Text takes the one string starting with SELECT in the named method; Single fails
                // the test if there are none or several.
                string Text(string method) => CompiledCode.Strings("Galtenix", "Torvoza.Galtenix.Classes.ExistingArticleManager", method, (m, il, i) => true).Single(t => t.StartsWith("SELECT"));

                // The project id is the statement's one value; the image count goes through
                // Convert.ToInt64 so the comparison holds whatever integer type the query hands
                // back.
                var rows = Rows(vo, Text("GetAll"), "P1")
                    .Select(r => ((string)r["article_name"], System.Convert.ToInt64(r["image_count"]), r["room_func_no"] as string, r["to_article_name"] as string)).ToList();
                // P2's lamp is left out; the chair has no room or article, so those come back
                // null; the old desk's two image rows give a count of 2.
                Assert.Equal(new[] { ("Chair", 0L, (string)null, (string)null), ("Old desk", 2L, "1.01", "Desk") }, rows);
                // Only P1's items 5 and 6 are counted, not P2's item 8.
                Assert.Equal(2L, System.Convert.ToInt64(Rows(vo, Text("GetNoItems"), "P1").Single().Values.Single()));
            });
        }

        // The maintenance routine view as its Init fills it (TdbMaintenanceView._FillListView limited to the project: the
        // routines of the project's systems or components, the project's number put in).
        [Fact]
        public void The_maintenance_views_list_holds_the_routines_the_projects_systems_or_components_use()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                // System 1 (P1) uses Clean and component 4 of P1 uses Oil; Paint is used only by
                // P2's system 2.
                using (var command = new NpgsqlCommand(
                    "INSERT INTO tdb_system (id, classification_id, project_id, system_number) VALUES (1, 1, 'P1', '320.01'), (2, 1, 'P2', '320.02');" +
                    "INSERT INTO tdb_component (id, system, project_id, component_number) VALUES (4, 1, 'P1', 'C-4');" +
                    "INSERT INTO tdb_maintenance (id, maintenance_routine, maintenance_interval) VALUES (1, 'Clean', 6), (2, 'Oil', 12), (3, 'Paint', 24);" +
                    "INSERT INTO tdb_maintenance_system VALUES (1, 1), (2, 3); INSERT INTO tdb_maintenance_component VALUES (4, 2);", connection))
                    command.ExecuteNonQuery();

                var parts = CompiledCode.Strings("Galtenix", ".TdbMaintenanceView", "_FillListView", (m, il, i) => true);
                // The piece starting with used_for is the sort key; the pieces before it form the
                // query.
                int order = parts.FindIndex(p => p.StartsWith("used_for"));
                // A piece ending in "= '" is where the view puts the project number, so P1 is
                // appended to it.
                string sql = string.Concat(parts.Take(order).Select(p => p.EndsWith("= '") ? p + "P1" : p)) + " ORDER BY " + parts[order];
                var rows = Rows(vo, sql).Select(r => System.Convert.ToString(r["maintenance_routine"])).ToList();
                Assert.Equal(new[] { "Clean", "Oil" }, rows);
            });
        }
    }
}
