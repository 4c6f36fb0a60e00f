using System.Linq;
using Galtenix.Tests.DataTemplates;
using Npgsql;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // D10: the existing equipment view (ExistingEquipmentView, whose Init loads its list through the manager's GetAll and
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

                string Text(string method) => CompiledCode.Strings("Galtenix", "Torvoza.Galtenix.Classes.ExistingArticleManager", method, (m, il, i) => true).Single(t => t.StartsWith("SELECT"));

                var rows = Rows(vo, Text("GetAll"), "P1")
                    .Select(r => ((string)r["article_name"], System.Convert.ToInt64(r["image_count"]), r["room_func_no"] as string, r["to_article_name"] as string)).ToList();
                Assert.Equal(new[] { ("Chair", 0L, (string)null, (string)null), ("Old desk", 2L, "1.01", "Desk") }, rows);
                Assert.Equal(2L, System.Convert.ToInt64(Rows(vo, Text("GetNoItems"), "P1").Single().Values.Single()));
            });
        }
    }
}
