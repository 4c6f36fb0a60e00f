using System.Linq;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Library;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // Issue 50: what the item and procurement texts of 003 read on the schema: a tender taking in occurrences, an
    // offered article's own evaluation, and an item list with its NKKN group (on VoPurchaseViewTests' tender).
    public class VoItemSchemaTests
    {
        [Fact]
        public void A_tenders_chosen_occurrences_move_in_and_are_listed_with_what_was_tendered()
        {
            WithDatabase(vo =>
            {
                // SaveForPurchase's batch: one move_to_tender per room row of Tender.OccurrencesToPurchase.
                var move = Sql("TenderOccurrenceForPurchaseAccumulated", "SaveForPurchase", "SELECT move_to_tender");
                var chosen = Rows(vo, "SELECT * FROM get_occurrences_to_purchase(?) ORDER BY room_id", 10);
                var values = chosen.SelectMany(r => new[] { r["quantity_id"], r["room_id"], r["article_id"], r["quantity"], 1, 10, "Buyer" }).ToArray();
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, string.Concat(Enumerable.Repeat(move, chosen.Count)), values));

                var listed = Rows(vo, "SELECT * FROM purchase_occurrence('tender', ?, ?) WHERE id > 81 ORDER BY id", 10, "P1");
                Assert.Equal(new[] { (82, 2, 1, "Buyer"), (83, 2, 1, "Buyer") }, listed.Select(r => ((int)r["id"], (int)r["tender_quantity"], (int)r["tender_quantity_option"], (string)r["owner"])));
                Assert.Empty(Rows(vo, "SELECT * FROM get_occurrences_to_purchase(?)", 10));
            }, "INSERT INTO tender_article (article_id, tender_id) VALUES (60, 10);" +
               "INSERT INTO occurrence (occurrence_id, quantity_id, project_id, room_id, article_id, quantity, existing_quantity) VALUES (82, 500, 'P1', 50, 60, 3, 1), (83, 501, 'P1', 51, 60, 2, 0);");
        }

        [Fact]
        public void Each_offer_gets_its_own_weighted_evaluation()
        {
            WithDatabase(vo =>
            {
                var insert = Sql("EvaluationMatrixRecord", null, "INSERT");
                Rows(vo, insert, 70, 60, 10, "Quality", 4, "");
                Rows(vo, insert, 70, 60, 10, "Price", 3, "");
                Rows(vo, insert, 71, 60, 10, "Quality", 5, "");
                Rows(vo, insert, 71, 60, 10, "Price", 2, "");
                var sums = Rows(vo, "SELECT evaluation_sum(offered_article_id) AS s FROM offered_article WHERE tender_id = ? ORDER BY offered_article_id", 10);
                Assert.Equal(new[] { 3.6m, 3.8m }, sums.Select(r => (decimal)r["s"]));
            }, "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, article_id) VALUES (71, 10, 21, 60);" +
               "INSERT INTO tender_article_evaluation_matrix_criteria (tender_id, article_id, criteria, weight) VALUES (10, 60, 'Quality', 0.6), (10, 60, 'Price', 0.4);");
        }

        [Fact]
        public void An_items_sub_items_are_listed_with_their_nkkn_group()
        {
            WithDatabase(vo =>
            {
                // Article.GetOccurrences without dynamic columns: its select, from and where pieces.
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Article", "GetOccurrences", (m, il, i) => true);
                var list = texts.Single(t => t.StartsWith("SELECT a.*")) + texts.Single(t => t.StartsWith(" FROM")) + texts.Single(t => t.StartsWith(" WHERE"));
                var sub = Rows(vo, list, 61).Single();
                Assert.Equal(("100", "Beds", 2), ((string)sub["article_func_no"], (string)sub["nkkn_name"], (int)sub["quantity"]));
            }, "INSERT INTO nkkn_group (code, name) VALUES ('N1', 'Beds'); UPDATE article SET nkkn_group = 'N1';" +
               "INSERT INTO article (article_id, article_func_no, name) VALUES (61, '200', 'Ward set');" +
               "INSERT INTO article_sub_article (parent_id, sub_id, quantity) VALUES (61, 60, 2);");
        }

        private static void WithDatabase(System.Action<Torvoza.Galtenix.SQL.cSQLConnection> test, string rows) =>
            WithConnection("vo_item_", VoPurchaseViewTests.Seed + rows, (connection, _) => test(connection));
    }
}
