/*
 * Each test pulls SQL texts out of the compiled 003 classes, runs them with positional "?" values
 * against a fresh database, and checks the rows by column name. WithDatabase, at the end, builds
 * that database from VoPurchaseViewTests.Seed followed by the test's own rows, so a test can
 * update or add to the shared rows before its body runs. The assertions cast each column to the
 * type the driver returns (int, long, decimal or string), so changing a column's SQL type breaks
 * the casts as well as the values.
 */
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Library;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // Issues 50, 54 and 55: what the item and procurement texts of 003 read on the schema: a tender taking in its group's
    // occurrences, an order's item totals, an item saved and loaded, an offered article's own evaluation, and an item list
    // with its NKKN group (on VoPurchaseViewTests' tender).
    public class VoItemSchemaTests
    {
        /// <summary>
        /// A tender's occurrences are chosen, moved into the tender, listed, and then valued.
        /// </summary>
        [Fact]
        public void A_new_tender_lists_its_groups_items_takes_two_rooms_in_and_shows_and_values_them()
        {
            WithDatabase(vo =>
            {
                // Tender.OccurrencesToPurchase's room rows, then SaveForPurchase's batch: one move_to_tender per room row.
                var chosen = Rows(vo, Sql("Tender", "get_OccurrencesToPurchase", "SELECT r.id") + " ORDER BY r.room_func_no", 10);
                // Ordering by r.room_func_no fixes the row order, so rooms 50 and 51 come out in
                // that order, with quantity 2 for each.
                Assert.Equal(new[] { (50, 2), (51, 2) }, chosen.Select(r => ((int)r["room_id"], (int)r["quantity"])));
                var move = Sql("TenderOccurrenceForPurchaseAccumulated", "SaveForPurchase", "SELECT move_to_tender");
                // Each room row gives seven values, in the order the move_to_tender text's
                // placeholders take them; the last three are the same for every row.
                var values = chosen.SelectMany(r => new[] { r["quantity_id"], r["room_id"], r["article_id"], r["quantity"], 1, 10, "Buyer" }).ToArray();
                // The move text is repeated once per chosen row so that one call runs the whole
                // batch. The flat values array fills the placeholders in sequence: two rows take
                // 14 values.
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, string.Concat(Enumerable.Repeat(move, chosen.Count)), values));
                // Once moved, the room rows no longer appear among the occurrences still to
                // purchase.
                Assert.Empty(Rows(vo, Sql("Tender", "get_OccurrencesToPurchase", "SELECT r.id"), 10));

                // The filter id > 81 keeps only occurrences 82 and 83, the two seeded by this
                // test.
                var listed = Rows(vo, "SELECT * FROM purchase_occurrence('tender', ?, ?) WHERE id > 81 ORDER BY id", 10, "P1");
                Assert.Equal(new[] { (82, 2, 1, "Buyer"), (83, 2, 1, "Buyer") }, listed.Select(r => ((int)r["id"], (int)r["tender_quantity"], (int)r["tender_quantity_option"], (string)r["owner"])));

                // The items page (Tender.Occurrences) and the value page (Tender.LoadValues) read the tender's item row.
                var item = Rows(vo, Sql("Tender", "get_Occurrences", "SELECT a.article_id") + Sql("Tender", "get_Occurrences", " GROUP BY"), 10, "P1").Single();
                // The price of 500 comes from this test's UPDATE. The quantities are the two
                // listed rows summed: 2 + 2 = 4, and options 1 + 1 = 2.
                Assert.Equal(("Bed", 500m, 4L, 2L), ((string)item["ta_name"], (decimal)item["ta_price"], (long)item["quantity"], (long)item["quantity_option"]));
                var value = Rows(vo, Sql("Tender", "LoadValues", "SELECT sum(ta.price*oc.quantity)"), 10).Single();
                // The value page multiplies price by quantity: 500 × 4 = 2000 for the tender and
                // 500 × 2 = 1000 for the option.
                Assert.Equal((2000m, 1000m), ((decimal)value["cost_tender"], (decimal)value["cost_option"]));
            }, "UPDATE article SET tender_id = 1, price = 500;" +
               "INSERT INTO occurrence (occurrence_id, quantity_id, project_id, room_id, article_id, quantity, existing_quantity) VALUES (82, 500, 'P1', 50, 60, 3, 1), (83, 501, 'P1', 51, 60, 2, 0);");
        }

        [Fact]
        public void An_orders_item_totals_load_from_rows_that_hold_only_the_tenders_item_columns()
        {
            WithDatabase(vo =>
            {
                // Order.Occurrences' rows: the totals per offered article, with the tender item's columns but none of the
                // item's own (level_id, the first Article.Load reads), so TenderArticle's constructors load nothing.
                var row = Rows(vo, Sql("Order", "get_Occurrences", "SELECT a.article_func_no"), 40, "P1").Single();
                // The quantity of 3 is occurrence 80's 2 plus occurrence 81's 1, both on article
                // 60.
                Assert.Equal(("100", 3L, 2L), ((string)row["article_func_no"], (long)row["quantity"], (long)row["individual_count"]));
                // The row has no level_id, so a constructor that did a full item load could not
                // read one from it.
                Assert.DoesNotContain("level_id", row.Keys);
                var loads = CompiledCode.Calls("CsLibrary", "Torvoza.Galtenix.Classes.TenderArticle", ".ctor");
                // CompiledCode.Calls can yield null names, hence the null-safe check. The
                // constructors must call only LoadPartly, twice.
                Assert.Equal(new[] { "TenderArticle.LoadPartly", "TenderArticle.LoadPartly" }, loads.Where(n => n?.Contains("Load") == true));
            }, "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, tender_id, quantity, tender_quantity) VALUES (80, 'P1', 50, 60, 10, 2, 2), (81, 'P1', 51, 60, 10, 1, 1);");
        }

        [Fact]
        public void An_orders_offered_article_loads_its_own_totals_only()
        {
            WithDatabase(vo =>
            {
                // OrderOccurrenceAccumulated.Load without a query, for the second offered article of order 40.
                var row = Rows(vo, Sql("OrderOccurrenceAccumulated", "Load", "SELECT a.article_func_no"), 40, "P1", 71).Single();
                // The parameters are order 40, project P1 and offered article 71. Only occurrence
                // 82, on article 61, belongs to offer 71, so the total is 4 and not the whole
                // order.
                Assert.Equal((71, "200", 4L), ((int)row["offered_article_id"], (string)row["article_func_no"], (long)row["quantity"]));
            }, "INSERT INTO article (article_id, article_func_no, name) VALUES (61, '200', 'Chair');" +
               "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, article_id) VALUES (71, 10, 20, 61);" +
               "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, tender_id, quantity, tender_quantity) VALUES (80, 'P1', 50, 60, 10, 2, 2), (81, 'P1', 51, 60, 10, 1, 1), (82, 'P1', 50, 61, 10, 4, 4);" +
               "INSERT INTO agreement_occurrence VALUES (82, 30, 10, 71, 50, 4, 0, NULL); INSERT INTO order_occurrence VALUES (82, 40, 30, 10, 4);");
        }

        [Fact]
        public void An_item_is_saved_and_loaded_with_its_child_number_and_created_time()
        {
            WithDatabase(vo =>
            {
                // Article.Save's insert of a new item (its columns, one "?" each) and Article.Load's row.
                var columns = Sql("Article", "Save", "(tender_id");
                // Save's column list goes into the insert with twenty placeholders: nineteen "?, "
                // and a closing "?".
                var insert = string.Format(Sql("Article", "Save", "INSERT INTO article"), columns, "(" + string.Concat(Enumerable.Repeat("?, ", 19)) + "?)");
                // The twenty values line up with the placeholders. The insert returns the new row,
                // whose article_id the load then reads.
                var saved = Rows(vo, insert, 1, "Bed rail", 20, "", "", "", "", false, "", "", false, "", "", "", "", 0, 0, "", 60, "1").Single();
                var loaded = Rows(vo, Sql("Article", "Load", "SELECT a.*"), saved["article_id"]).Single();
                // The child number "1" survives the round trip, and the parent id is the 60 passed
                // in the values.
                Assert.Equal(("1", "1", 60), ((string)saved["child_number"], (string)loaded["child_number"], (int)loaded["parent_id"]));
                Assert.IsType<System.DateTime>(loaded["created"]);
            }, string.Empty);
        }

        [Fact]
        public void Each_offer_gets_its_own_weighted_evaluation()
        {
            WithDatabase(vo =>
            {
                var insert = Sql("EvaluationMatrixRecord", null, "INSERT");
                // Two criteria for each of offers 70 and 71, on article 60 in tender 10.
                Rows(vo, insert, 70, 60, 10, "Quality", 4, "");
                Rows(vo, insert, 70, 60, 10, "Price", 3, "");
                Rows(vo, insert, 71, 60, 10, "Quality", 5, "");
                Rows(vo, insert, 71, 60, 10, "Price", 2, "");
                var sums = Rows(vo, "SELECT evaluation_sum(offered_article_id) AS s FROM offered_article WHERE tender_id = ? ORDER BY offered_article_id", 10);
                // Weighted with Quality 0.6 and Price 0.4: offer 70 gives 4×0.6 + 3×0.4 = 3.6, and
                // offer 71 gives 5×0.6 + 2×0.4 = 3.8.
                Assert.Equal(new[] { 3.6m, 3.8m }, sums.Select(r => (decimal)r["s"]));
            }, "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, article_id) VALUES (71, 10, 21, 60);" +
               "INSERT INTO tender_article_evaluation_matrix_criteria (tender_id, article_id, criteria, weight) VALUES (10, 60, 'Quality', 0.6), (10, 60, 'Price', 0.4);");
        }

        [Fact]
        public void An_offered_articles_stored_evaluation_loads_as_a_saved_record()
        {
            WithDatabase(vo =>
            {
                // TenderArticle._LoadEvaluationMatrixValues' rows read by OfferedArticle.LoadEvaluationMatrixValues: a criterion
                // with a stored row is no new record, or its Save would insert that row a second time.
                var sql = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TenderArticle", "_LoadEvaluationMatrixValues", (m, il, i) => true).First(t => t.StartsWith("SELECT tem.criteria"));
                // The query parameters are article 60 and tender 10, matching the seeded criteria.
                var query = new Vo.Library.SQLQuery(vo, sql, new global::Vulcan.__Array(new global::Vulcan.__Usual[] { 60, 10 }), false);
                // GetUninitializedObject makes the offered article without running any
                // constructor; only its ID is then set.
                var offered = (Torvoza.Galtenix.Classes.OfferedArticle)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Torvoza.Galtenix.Classes.OfferedArticle));
                offered.ID = 70;
                offered.LoadEvaluationMatrixValues(query);
                var records = Enumerable.Range(0, 2).Select(i => (Torvoza.Galtenix.Classes.EvaluationMatrixRecord)global::Vulcan.__Usual.ToObject(offered.EvaluationMatrix.__GetElement(i)));
                // Quality has a stored evaluation_matrix row for offer 70, so it is not new; Price
                // has none, so it is.
                Assert.Equal(new[] { ("Price", true), ("Quality", false) }, records.Select(r => (r.Name, r.IsNew)));
            }, "INSERT INTO tender_article_evaluation_matrix_criteria (tender_id, article_id, criteria, weight) VALUES (10, 60, 'Quality', 0.6), (10, 60, 'Price', 0.4);" +
               "INSERT INTO evaluation_matrix (offered_article, article_id, tender_id, criteria, value, comment) VALUES (70, 60, 10, 'Quality', 4, '');");
        }

        [Fact]
        public void An_items_sub_items_are_listed_with_their_nkkn_group()
        {
            WithDatabase(vo =>
            {
                // Article.GetOccurrences without dynamic columns: its select, from and where pieces.
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Article", "GetOccurrences", (m, il, i) => true);
                // Only the select, from and where pieces are joined; no dynamic-column pieces are
                // added.
                var list = texts.Single(t => t.StartsWith("SELECT a.*")) + texts.Single(t => t.StartsWith(" FROM")) + texts.Single(t => t.StartsWith(" WHERE"));
                // The parameter 61 is the parent, so its one sub-article, 60, is listed.
                var sub = Rows(vo, list, 61).Single();
                // The UPDATE runs before article 61 is inserted and puts every existing article in
                // group N1 ("Beds"). The quantity of 2 comes from article_sub_article.
                Assert.Equal(("100", "Beds", 2), ((string)sub["article_func_no"], (string)sub["nkkn_name"], (int)sub["quantity"]));
            }, "INSERT INTO nkkn_group (code, name) VALUES ('N1', 'Beds'); UPDATE article SET nkkn_group = 'N1';" +
               "INSERT INTO article (article_id, article_func_no, name) VALUES (61, '200', 'Ward set');" +
               "INSERT INTO article_sub_article (parent_id, sub_id, quantity) VALUES (61, 60, 2);");
        }

        [Fact]
        public void A_rooms_purchase_summary_gives_its_planned_gross_and_net_quantity()
        {
            WithDatabase(vo =>
            {
                // Room.PurhcaseSummaryOccurrence; PurchaseSummaryOccurrence.Load reads both for an occurrence planned in the room.
                var planned = Rows(vo, Sql("Room", "PurhcaseSummaryOccurrence", "SELECT occurrence_id"), 50, "P1").Single(r => (int)r["id"] == 82);
                // The expected numbers line up with the seeded quantity 3 and existing quantity 1,
                // since 3 − 1 = 2.
                Assert.Equal((50, 3, 2), ((int)planned["planned_room"], (int)planned["planned_quantity_gross"], (int)planned["planned_quantity_net"]));
            }, "INSERT INTO occurrence (occurrence_id, quantity_id, project_id, room_id, article_id, quantity, existing_quantity) VALUES (82, 500, 'P1', 50, 60, 3, 1);");
        }

        /// <summary>
        /// This takes the test first and the rows second, the reverse of WithConnection. The second
        /// argument of the connection callback is dropped.
        /// </summary>
        private static void WithDatabase(System.Action<Torvoza.Galtenix.SQL.cSQLConnection> test, string rows) =>
            WithConnection("vo_item_", VoPurchaseViewTests.Seed + rows, (connection, _) => test(connection));
    }
}
