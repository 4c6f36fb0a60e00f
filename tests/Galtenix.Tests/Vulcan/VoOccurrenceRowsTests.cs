/*
 * Runs SQL texts that CompiledCode.Strings returns for named VO and library types and methods
 * against a seeded test database, and checks the columns and values they give back. WithConnection
 * is given a prefix and seed SQL and passes its connection to each test body; Rows runs a text
 * with positional ? parameters and returns rows whose values are read by column name. Where a
 * caller puts a query together from several pieces, the test rebuilds it by picking those pieces
 * and joining them in order. The seed holds one project, room 50 with a bed occurrence and its
 * mattress child, and template 90 holding three beds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vulcan;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // What the VO classes read by name from their rows and the ids and splits of item rows, through the
    // callers' compiled texts: a room's equipment list, a template item added, a split in a copy, the data type list;
    // A template's rows' sub-item counts, a room's list taken from its template.
    public class VoOccurrenceRowsTests
    {
        /// <summary>
        /// Occurrence 81, the mattress, has parent_occurrence_id 80, making it a sub-item of the
        /// bed; occurrence 80 has tender 10 and a comment, and both share list type 7 with room
        /// 50's equipment type and template 90's row.
        /// </summary>
        private const string Seed =
            "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
            "INSERT INTO room_function_structure (id, project_id, no, name) VALUES (1, 'P1', '1', 'Floor');" +
            "INSERT INTO room (id, room_func_no, name, level) VALUES (50, '1.01', 'Ward', 1);" +
            "INSERT INTO article (article_id, article_func_no, name) VALUES (60, '100', 'Bed'), (61, '101', 'Mattress');" +
            "INSERT INTO tender (tender_id, name, project_id) VALUES (10, 'Beds', 'P1');" +
            "INSERT INTO standard_room (id, room_func_no, name) VALUES (90, 'T1', 'Ward template');" +
            "INSERT INTO article_std_room_quantity (room_id, article_id, quantity, equipment_list_type_id) VALUES (90, 60, 3, 7);" +
            "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 50, 7);" +
            "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, quantity, comment, tender_id, equipment_list_type_id) VALUES (80, 'P1', 50, 60, 2, 'By the window', 10, 7);" +
            "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, quantity, parent_occurrence_id, equipment_list_type_id) VALUES (81, 'P1', 50, 61, 2, 80, 7);";

        [Fact]
        public void A_rooms_equipment_list_gives_each_row_every_name_the_occurrence_load_reads()
        {
            WithConnection("vo_occurrence_rows_", Seed, (vo, _) =>
            {
                // Room.Occurrences: GetArticleOccurrences without a list type, for a user who sees the tender lock.
                var parts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Room", "GetArticleOccurrences", (m, il, i) => true);
                // Rebuilds the list query from the piece starting with SELECT a.* up to, but not
                // including, the ORDER piece, keeping only pieces longer than 20 characters and
                // dropping the list-type form with four placeholders, then appends the single
                // ORDER BY piece.
                var list = string.Concat(parts.SkipWhile(t => !t.StartsWith("SELECT a.*")).TakeWhile(t => !t.StartsWith(" ORDER")).Where(t => t.Length > 20 && !t.Contains("?, ?, ?, ?")))
                    + parts.Single(t => t.StartsWith(" ORDER"));
                // Parameters are the table kind, room 50 and project P1, in placeholder order.
                var rows = Rows(vo, list, "room", 50, "P1");
                // Takes each string whose instruction is followed, five instructions later, by a
                // call whose name ends in ByName, that is, the columns RoomArticleOccurrence reads
                // by name; every row must offer each of them as a key.
                var names = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.RoomArticleOccurrence", null, (m, il, i) => CompiledCode.CalledName(m, il, i + 5)?.EndsWith("ByName") == true);
                Assert.All(rows, r => Assert.Empty(names.Distinct().Except(r.Keys)));

                // Occurrence ids come back under ps_id.
                var bed = rows.Single(r => (int)r["ps_id"] == 80);
                var mattress = rows.Single(r => (int)r["ps_id"] == 81);
                // The bed counts as in procurement because it has tender 10; it keeps its comment,
                // reports one sub-item (the mattress) and comes from article_room_quantity.
                Assert.Equal((true, "By the window", 1, "article_room_quantity"), ((bool)bed["in_procurement"], (string)bed["planned_comment"], (int)bed["planned_no_subarticle"], (string)bed["table_name"]));
                // The mattress has no tender, so it is not in procurement, and it names its parent
                // article's function number 100.
                Assert.Equal((false, "article_sub_article", "100"), ((bool)mattress["in_procurement"], (string)mattress["table_name"], (string)mattress["sub_parent_article_func_no"]));
            });
        }

        [Fact]
        public void A_template_item_added_takes_a_new_quantity_id_from_the_sequence_save_names()
        {
            WithConnection("vo_occurrence_rows_", Seed, (vo, _) =>
            {
                // Save's texts in order: the first draws the new id, the second is passed as that
                // query's parameter, the third is the insert.
                var save = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.StandardRoomArticleOccurrence", "Save", (m, il, i) => true);
                // The draw returns a single row with a single long value.
                var id = (long)Rows(vo, save[0], save[1]).Single().Values.Single();
                // Inserts Mattress 61 into template 90 under the drawn id, which is passed first,
                // with list type 7 among the remaining values.
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, save[2], new object[] { (int)id, 90, 61, 1, "", "", "", 7, 0 }));
                var items = Rows(vo, "SELECT article_id, quantity_id FROM article_std_room_quantity WHERE room_id = 90 ORDER BY article_id");
                Assert.Equal(new[] { 60, 61 }, items.Select(r => (int)r["article_id"]));
                // The seeded bed row and the new mattress row must have different quantity ids, so
                // the drawn id does not clash with the seed row's.
                Assert.Equal(2, items.Select(r => (int)r["quantity_id"]).Distinct().Count());
            });
        }

        [Fact]
        public void A_split_in_a_copied_template_or_room_leaves_the_originals_rows()
        {
            WithConnection("vo_occurrence_rows_", Seed, (vo, _) =>
            {
                // The template selector's copy, its row split as the template's item list window splits it.
                var copy = CompiledCode.Strings("Galtenix", ".StandardRoomSelectorWindow", "CopyRoomTemplate", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                // The copy query returns the new template's id as the only value of its only row.
                var template = (int)Rows(vo, copy, 90).Single().Values.Single();
                var split = CompiledCode.Strings("Galtenix", ".AbstractRoomArticleQuantityWindow", "SplitRoomTemplaceOccurrence", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                // Splits the copy's single row, found by its quantity_id; the split's result is
                // not used.
                Rows(vo, split, (int)Rows(vo, "SELECT quantity_id FROM article_std_room_quantity WHERE room_id = ?", template).Single()["quantity_id"]);
                var quantities = "SELECT quantity FROM article_std_room_quantity WHERE room_id = ?";
                // The copy's quantity 3 row becomes three rows of 1 each, while template 90 keeps
                // its single row of 3.
                Assert.Equal(new[] { 1, 1, 1 }, Rows(vo, quantities, template).Select(r => (int)r["quantity"]));
                Assert.Equal(3, (int)Rows(vo, quantities, 90).Single()["quantity"]);

                // RoomManager's room copy, one unit split out of its bed as OccurrenceService.SplitOutOccurrence does.
                var room = (int)Rows(vo, CompiledCode.Strings("Galtenix", ".RoomManager", "CopyRoom", (m, il, i) => true).Single(t => t.StartsWith("SELECT copy_room")), 50, 1, false, "").Single().Values.Single();
                // The copied room has exactly one bed row, and its quantity_id is what the split
                // takes.
                var bed = Rows(vo, "SELECT quantity_id FROM occurrence WHERE room_id = ? AND article_id = 60", room).Single()["quantity_id"];
                var splitOut = CompiledCode.Strings("CsLibrary", "Services.Domain.OccurrenceService", "SplitOutOccurrence", (m, il, i) => true).Single();
                // Splitting out one unit leaves the copy with two bed rows, while room 50 still
                // has one, which the next check counts.
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, splitOut, new[] { bed, 1, 0 }));
                var beds = "SELECT count(*)::integer AS n FROM occurrence WHERE room_id = ? AND article_id = 60";
                Assert.Equal((2, 1), ((int)Rows(vo, beds, room).Single()["n"], (int)Rows(vo, beds, 50).Single()["n"]));
            });
        }

        [Fact]
        public void A_templates_item_rows_give_their_sub_item_count()
        {
            // Adds a Chair with no sub-articles to template 90 and makes Mattress a sub-article of
            // Bed, so only the bed's row has a sub-item count.
            var chair = "INSERT INTO article (article_id, article_func_no, name) VALUES (62, '102', 'Chair');" +
                "INSERT INTO article_sub_article (parent_id, sub_id) VALUES (60, 61);" +
                "INSERT INTO article_std_room_quantity (room_id, article_id, quantity, equipment_list_type_id) VALUES (90, 62, 1, 7);";
            WithConnection("vo_occurrence_rows_", Seed + chair, (vo, _) =>
            {
                // StandardRoom.GetArticleOccurrences with sub-items and no list type, each row's count as it compares it.
                var parts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.StandardRoom", "GetArticleOccurrences", (m, il, i) => true);
                // Joins exactly five pieces, each the single text starting with the given prefix,
                // in this order; the list-type variant is left out.
                var sql = string.Concat(new[] { "SELECT a.*", " FROM ", "article_occurence(?,?)", " o JOIN", " ORDER" }.Select(p => parts.Single(t => t.StartsWith(p))));
                var query = new SQLQuery(vo, sql, new __Array(new __Usual[] { "room", 90 }), false);
                var counts = new List<string>();
                // Walks the query until EOF; a count that is not above zero is written as a dash,
                // as the caller's comparison treats it.
                for (; !query.EOF; query.Skip(1))
                {
                    counts.Add(query.FieldGetByName("article_func_no").ToString() + ":" + (query.FieldGetByName("no_subarticle") > 0 ? query.FieldGetByName("no_subarticle").ToString() : "-"));
                }

                // Bed 100 has one sub-item, Chair 102 none.
                Assert.Equal(new[] { "100:1", "102:-" }, counts);
            });
        }

        [Fact]
        public void A_rooms_list_taken_from_its_template_gives_the_templates_rows()
        {
            // Room 51 has no occurrences of its own; its equipment type 2 row links it to template
            // 90 for list 7.
            WithConnection("vo_occurrence_rows_", Seed + "INSERT INTO room (id, room_func_no, name, level) VALUES (51, '1.02', 'Ward 2', 1);" +
                "INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id) VALUES (2, 90, 51, 7);", (vo, _) =>
            {
                // Room.GetArticleOccurrences for list 7, as in the first test but with the list type's function form.
                var parts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Room", "GetArticleOccurrences", (m, il, i) => true);
                // Same assembly as the first test, but it drops the three-placeholder piece and
                // keeps the list-type form, so the parameters gain the 7.
                var list = string.Concat(parts.SkipWhile(t => !t.StartsWith("SELECT a.*")).TakeWhile(t => !t.StartsWith(" ORDER")).Where(t => t.Length > 20 && !t.Contains("(?, ?, ?)")))
                    + parts.Single(t => t.StartsWith(" ORDER"));
                var bed = Rows(vo, list, "room", 51, 7, "P1").Single();
                var template = Rows(vo, "SELECT quantity_id FROM article_std_room_quantity WHERE room_id = 90").Single()["quantity_id"];
                // The room's one row comes from the template table, with type code 2, the template
                // row's quantity_id and the template's bed quantity of 3.
                Assert.Equal(("article_std_room_quantity", 2, template, 3, 60), ((string)bed["table_name"], (int)bed["equipment_type_code"], bed["quantity_id"], (int)bed["gross_quantity"], (int)bed["article_id"]));
            });
        }

        [Fact]
        public void The_dyn_gui_editors_data_type_list_names_each_types_ifc_value_type()
        {
            // 044's data_type, then the domain schema's IFC columns on it (the order .ci loads them in).
            var ifcColumns = Regex.Match(File.ReadAllText(Domain.DomainServiceKernel.SchemaFile()), "ALTER TABLE IF EXISTS data_type[^;]*;").Value;
            WithConnection("vo_occurrence_rows_", InfrastructureSchema() + ifcColumns + "INSERT INTO data_type (id, symbol, ifc_value_type) VALUES (1, 'm', 'IfcLengthMeasure');", (vo, _) =>
            {
                // Searches all of DynamicTabWindowEditor's strings; exactly one of them selects
                // from data_type.
                var types = CompiledCode.Strings("Vo.ProjectLibrary", "Vo.ProjectLibrary.DynamicTabWindowEditor", null, (m, il, i) => true).Single(t => t.StartsWith("SELECT * FROM data_type"));
                Assert.Equal(("IfcLengthMeasure", "m"), ((string)Rows(vo, types).Single()["ifc_value_type"], (string)Rows(vo, types).Single()["symbol"]));
            });
        }
    }
}
