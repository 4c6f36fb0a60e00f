/*
 * Runs the SQL that room copying, the integrity rule check and the template occurrence list use,
 * on a database seeded with one room that has a data-sheet value, an area and two item
 * occurrences. Each text is taken through CompiledCode.Strings or Sql for a named type and method
 * and run through Rows with positional parameters. The tests then read the affected tables
 * directly to see what the function left behind. Seed is internal, so other classes in the test
 * assembly can reach it.
 */
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The room functions the VO room classes call: a room copied as RoomManager copies it, the integrity
    // rule check of RuleRunWindow, and a room template's item row split and read back as the template occurrence list
    // reads it; each runs the caller's compiled SQL text on the domain schema.
    public class VoRoomSchemaTests
    {
        /// <summary>
        /// Room 50 on level 1 has power 10 on its data sheet, area 12 and occurrences of Bed (load
        /// 20, quantity 2) and Lamp (load 1, quantity 1) in list 7; the area is set by UPDATE, so
        /// it counts on a room_sqm row for room 50 being there after the insert.
        /// </summary>
        internal const string Seed =
            "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
            "INSERT INTO room_function_structure (id, project_id, no, name) VALUES (1, 'P1', '1', 'Floor'), (2, 'P1', '2', 'Wing');" +
            "INSERT INTO sqm_name (name) VALUES ('Storage');" +
            "INSERT INTO room (id, room_func_no, name, level, rfp_type) VALUES (50, '1.01', 'Ward', 1, 1);" +
            "UPDATE room_sqm SET sqm = 12 WHERE room = 50;" +
            "INSERT INTO rfp_flag (flag_no, name) VALUES ('1', 'Technical');" +
            "INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, type, field_label) VALUES ('1', '1', '1', '1', 'N', 'Power');" +
            "INSERT INTO article_flag (flag_no, name) VALUES ('1', 'Item');" +
            "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, type, field_label) VALUES ('1', '1', '1', '1', 'N', 'Load');" +
            "INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data) VALUES (50, '1', '1', '1', '1', 10);" +
            "INSERT INTO article (article_id, article_func_no, name) VALUES (60, '100', 'Bed'), (61, '101', 'Lamp');" +
            "INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, numeric_data) VALUES (60, '1', '1', '1', '1', 20), (61, '1', '1', '1', '1', 1);" +
            "INSERT INTO equipment_list_type (id, name) VALUES (7, 'Furniture');" +
            "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 50, 7);" +
            "INSERT INTO occurrence (room_id, article_id, quantity, equipment_list_type_id, project_id) VALUES (50, 60, 2, 7, 'P1'), (50, 61, 1, 7, 'P1');";

        [Fact]
        public void A_room_copied_onto_a_level_takes_its_data_sheet_items_and_areas()
        {
            WithConnection("vo_room_", Seed, (connection, _) =>
            {
                var copy = CompiledCode.Strings("Galtenix", ".RoomManager", "CopyRoom", (m, il, i) => true).Single(t => t.StartsWith("SELECT copy_room"));
                // Copies room 50 with the arguments 2, false and an empty string; the copy's items
                // below come back on level 2.
                var copied = (int)Rows(connection, copy, 50, 2, false, "").Single().Values.Single();

                // The copy's data sheet as the room's data-sheet window reads it, its items and its named area.
                var sheet = Rows(connection, Sql("RFPFieldDataManager", "Get", "SELECT"), copied).Single();
                // The copy's data sheet holds the original's power 10, read from rfp_data_room.
                Assert.Equal((10m, "rfp_data_room"), ((decimal)sheet["numeric_data"], (string)sheet["tablename"]));
                var items = Rows(connection, "SELECT article_id, quantity, level FROM occurrence JOIN room ON room.id = room_id WHERE room_id = ? ORDER BY article_id", copied);
                // Both items keep their quantities of 2 and 1 and sit in a room on level 2.
                Assert.Equal(new[] { (60, 2, 2), (61, 1, 2) }, items.Select(r => ((int)r["article_id"], (int)r["quantity"], (int)r["level"])));
                // The copy also keeps the original's area of 12.
                Assert.Equal(12m, (decimal)Rows(connection, "SELECT sqm FROM room_sqm WHERE room = ?", copied).Single()["sqm"]);
                // The copy does not mark room 50 deleted.
                Assert.False((bool)Rows(connection, "SELECT deleted FROM room WHERE id = 50").Single()["deleted"]);
            });
        }

        [Fact]
        public void A_rule_check_lists_the_item_whose_value_breaks_the_rooms()
        {
            // Rule: an item's load (item field) must be <= the room's power (data-sheet field). The bed (20) breaks it
            // in a room of 10, the lamp (1) keeps it.
            const string rule = "INSERT INTO rfp_article_constraint (rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no, article_flag_no, " +
                "article_group_no, article_group_element_no, article_field_no, count_down, operator, severity) VALUES ('1', '1', '1', '1', '1', '1', '1', '1', false, '<=', 2);";
            WithConnection("vo_room_", Seed + rule, (connection, _) =>
            {
                var check = CompiledCode.Strings("Galtenix", "Torvoza.Galtenix.RuleRunWindow", "CheckRoom", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                // Only the bed fails: 20 <= 10 is false, while the lamp's 1 <= 10 holds.
                var failure = Rows(connection, check, 50).Single();
                // Both compared values come back as text, with the rule's severity 2.
                Assert.Equal((60, "20", "10", 2), ((int)failure["article_id"], (string)failure["article_value"], (string)failure["rfp_value"], (int)failure["severity"]));
                // Field names are the flag name and the field label joined by " - ".
                Assert.Equal(("Item - Load", "Technical - Power"), ((string)failure["article_field"], (string)failure["rfp_field"]));
            });
        }

        [Fact]
        public void A_room_templates_item_row_split_shows_as_one_row_a_unit()
        {
            const string template = "INSERT INTO standard_room (id, room_func_no, name) VALUES (90, 'T1', 'Ward template');" +
                "INSERT INTO article_std_room_quantity (room_id, article_id, quantity, equipment_list_type_id) VALUES (90, 60, 3, 7);";
            WithConnection("vo_room_", Seed + template, (connection, _) =>
            {
                // The seeded template row is the only row in the table, so Single gives its id.
                var quantityId = (int)Rows(connection, "SELECT quantity_id FROM article_std_room_quantity").Single()["quantity_id"];
                var split = CompiledCode.Strings("Galtenix", ".AbstractRoomArticleQuantityWindow", "SplitRoomTemplaceOccurrence", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                // Splits that quantity 3 row; the split's result is not used.
                Rows(connection, split, quantityId);

                var list = CompiledCode.Strings("Galtenix", "Vo.Library.ArticleStdRoomOccurrenceListWindow", null, (m, il, i) => true).Single(t => t.StartsWith("SELECT ao.*"));
                // The list takes article id 60 and gives each row's template id and function
                // number.
                var rows = Rows(connection, list, 60);
                Assert.Equal(new[] { (90, "T1", 1), (90, "T1", 1), (90, "T1", 1) }, rows.Select(r => ((int)r["id"], (string)r["room_func_no"], (int)r["quantity"])));
                // Each of the three rows of 1 has its own quantity_id.
                Assert.Equal(3, rows.Select(r => (int)r["quantity_id"]).Distinct().Count());
            });
        }
    }
}
