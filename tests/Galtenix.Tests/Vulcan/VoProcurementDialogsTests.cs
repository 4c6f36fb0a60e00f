/*
 * Checks the SQL that procurement lists and panes read. Each text is taken through
 * CompiledCode.Strings or Sql for a named type and method and run on a database seeded with one
 * tender, two suppliers, an agreement, an order, an article and an offered article. WithDatabase
 * appends each test's extra rows to the shared seed, so ids 10, 20, 30, 40, 60 and 70 are always
 * present. Some queries are single strings; others are rebuilt from several pieces picked by how
 * they start. The assertions compare the returned column names or values with what the window code
 * reads from them.
 */
using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The procurement windows and dialogs whose VO Inits were written from their callers (the statistics pages'
    // columns, the order's choose dialog, the supplier register, the offered article's specification tabs). Their
    // windows can't be made under Mono (see VoPurchaseViewTests); what runs is the SQL their lists and panes read,
    // taken from the compiled code, on the domain schema.
    public class VoProcurementDialogsTests
    {
        /// <summary>
        /// Tender 10 sits under structure level 1 in project P1, agreement 30 ties it to supplier
        /// 20, order 40 hangs off that agreement, and offered article 70 is supplier 20's offer for
        /// article 60.
        /// </summary>
        private const string Seed =
            "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
            "INSERT INTO article_tender_structure (level_id, no, name, type) VALUES (1, '1', 'Furniture', '2');" +
            "INSERT INTO tender (tender_id, name, tender_no, tender_structure_id, project_id) VALUES (10, 'Beds', 'T1', 1, 'P1');" +
            "INSERT INTO supplier (supplier_id, name) VALUES (20, 'Acme'), (21, 'Maker');" +
            "INSERT INTO agreement (agreement_id, name, no, tender_id, supplier_id) VALUES (30, 'Beds deal', 'A1', 10, 20);" +
            "INSERT INTO tender_order (order_id, no, name, agreement_id, tender_id) VALUES (40, 'O1', 'First', 30, 10);" +
            "INSERT INTO room (id, room_func_no, name) VALUES (50, '1.01', 'Ward'), (51, '1.02', 'Office'), (52, '1.03', 'Store');" +
            "INSERT INTO article (article_id, article_func_no, name, tender_id) VALUES (60, '100', 'Bed', 1);" +
            "INSERT INTO tender_article (article_id, tender_id, name, price) VALUES (60, 10, 'Bed', 500);" +
            "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, article_id, article_no) VALUES (70, 10, 20, 60, 'X-1');";

        [Fact]
        public void The_statistics_pages_show_the_columns_their_query_gives()
        {
            WithDatabase(connection =>
            {
                foreach (var window in new[] { "Vo.ProjectLibrary.TenderGroupStatisticsWindow", "Vo.ProjectLibrary.TenderMainGroupStatisticsWindow" })
                {
                    // The Init's column fields (its texts but the captions and the column types) against Load's query.
                    var fields = CompiledCode.Strings("Galtenix", window, ".ctor", (m, il, i) => true).Where(t => !t.StartsWith("LANG_") && t != "C" && t != "N" && t != "Price").ToList();
                    var load = string.Concat(CompiledCode.Strings("Galtenix", window, "Load", (m, il, i) => true));
                    // The one occurrence of 3 beds in tender 10 yields one article, one tender
                    // article and a net of 3.
                    var row = Rows(connection, load, 1, "P1").Single();
                    // The column order must match, not just the set of names.
                    Assert.Equal(fields, row.Keys.ToList());
                    Assert.Equal((1L, 1L, 3L), ((long)row["count_article"], (long)row["count_tender_article"], (long)row["net"]));
                }
            }, "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, tender_id, quantity, existing_quantity, tender_quantity) VALUES (80, 'P1', 50, 60, 10, 3, 0, 3);");
        }

        [Fact]
        public void The_orders_choose_dialog_lists_what_is_agreed_and_not_ordered_for_the_owner_chosen()
        {
            WithDatabase(connection =>
            {
                // Order.OccurrencesToInclude, as the dialog's owner filter sets RestrictToOwner: its articles, then their rooms.
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Order", "get_OccurrencesToInclude", (m, il, i) => true);
                // Builds a query from the piece starting with the given prefix, the owner
                // condition and the closing piece: GROUP BY for the article query, ORDER BY ao.
                // for the room query.
                string Text(string start, string owner) => texts.Single(t => t.StartsWith(start)) + owner + texts.Single(t => t.StartsWith(start == "SELECT a." ? "GROUP BY" : "ORDER BY ao."));
                var owner = texts.First(t => t.Contains("ao.owner = ?"));

                // Without an owner filter, agreed rows 80 (2) and 81 (1) give 3; row 82 (4) is
                // already in order_occurrence and is not counted.
                Assert.Equal(3, (int)(long)Rows(connection, Text("SELECT a.", ""), 10, 30).Single()["quantity"]);
                // With owner Ward, only row 80 remains, quantity 2.
                Assert.Equal(2, (int)(long)Rows(connection, Text("SELECT a.", owner), 10, 30, "Ward").Single()["quantity"]);
                // The room query takes order 40 before tender and agreement; Ward's open row is in
                // room 50.
                Assert.Equal(new[] { 50 }, Rows(connection, Text("SELECT r.", owner), 40, 10, 30, "Ward").Select(r => (int)r["room_id"]));
                // The owner IS NULL piece leaves only row 81, in room 51.
                Assert.Equal(new[] { 51 }, Rows(connection, Text("SELECT r.", texts.First(t => t.Contains("ao.owner IS NULL"))), 40, 10, 30).Select(r => (int)r["room_id"]));
            }, "INSERT INTO agreement_occurrence VALUES (80, 30, 10, 70, 50, 2, 0, 'Ward'), (81, 30, 10, 70, 51, 1, 0, NULL), (82, 30, 10, 70, 52, 4, 0, 'Ward');" +
               "INSERT INTO order_occurrence VALUES (82, 40, 30, 10, 4);");
        }

        [Fact]
        public void The_tenders_choose_dialog_shows_each_priority_with_the_tenders_type_and_N_clears_it()
        {
            WithDatabase(connection =>
            {
                // The dialog's radio groups read Tender.Priorities; choosing "N" sets an empty type, which the setter deletes.
                var read = Sql("Tender", "get_Priorities", "SELECT");
                // A priority with no tender_priority row comes back with a NULL type, shown as N.
                IEnumerable<(string, string)> Types() => Rows(connection, read, 10).Select(r => ((string)r["priority"], r["type"] as string ?? "N"));
                // For tender 10, priority 1 has no type and priority 2 has X.
                Assert.Equal(new[] { ("1", "N"), ("2", "X") }, Types());
                // Runs the delete that set_Priorities issues for an empty type, for tender 10 and
                // priority 2.
                Rows(connection, Sql("Tender", "set_Priorities", "DELETE"), 10, "2");
                Assert.Equal(new[] { ("1", "N"), ("2", "N") }, Types());
            }, "INSERT INTO article_room_priority VALUES ('1', 'Must'), ('2', 'Nice'); INSERT INTO tender_priority VALUES (10, '2', 'X');");
        }

        [Fact]
        public void The_supplier_register_finds_suppliers_by_a_part_of_their_name()
        {
            WithDatabase(connection =>
            {
                // Project.GetAllSuppliers with the register's search text, filtered as Project's DbFilter words it.
                var filter = new Torvoza.Galtenix.Classes.DbFilter();
                // The search text *ak* is a pattern on name; of Acme and Maker, only Maker
                // matches.
                filter.AddStringFilterMultiple(new global::Vulcan.__Array(new global::Vulcan.__Usual[] { "name" }), "*ak*");
                var parameters = filter.GetParams();
                // Unpacks the VO parameter array into plain objects for Rows, from index 0 to ALen
                // minus 1.
                var values = Enumerable.Range(0, (int)global::VulcanRTFuncs.Functions.ALen(parameters)).Select(i => global::Vulcan.__Usual.ToObject(parameters.__GetElement(i))).ToArray();
                // The filter's WHERE clause goes between the register's base select and the
                // ordering, and its placeholders line up with values.
                var sql = Sql("Project", "BuildSuppliers", "SELECT * FROM supplier") + filter.GetWhereClause() + " ORDER BY name";
                Assert.Equal(new[] { "Maker" }, Rows(connection, sql, values).Select(r => (string)r["name"]));
            });
        }

        [Fact]
        public void An_offered_articles_specification_tabs_read_its_data_sheet()
        {
            WithDatabase(connection =>
            {
                // The offered article's field data managers (the limited one for the window without prices).
                foreach (var manager in new[] { "OfferedArticleFieldDataManager", "OfferedArticleFieldDataLimitedManager" })
                {
                    // Both managers read offered article 70's one field value, Oak, with its field
                    // type C from article_field.
                    var rows = Rows(connection, Sql(manager, "Get", "SELECT"), 70);
                    Assert.Equal(new[] { ("Oak", "C") }, rows.Select(r => ((string)r["text_data"], (string)r["type"])));
                }
            }, "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('1', '1', '1', 'F1', 'C');" +
               "INSERT INTO offered_article_data (offered_article_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (70, '1', '1', '1', 'F1', 'Oak');");
        }

        /// <summary>
        /// Every test shares Seed with its own rows appended, and receives only the connection.
        /// </summary>
        private static void WithDatabase(System.Action<Torvoza.Galtenix.SQL.cSQLConnection> test, string rows = "") =>
            WithConnection("vo_procurement_", Seed + rows, (connection, _) => test(connection));
    }
}
