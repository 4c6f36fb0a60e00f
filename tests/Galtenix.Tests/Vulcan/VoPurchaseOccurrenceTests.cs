using System.Linq;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix.Library;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // purchase_occurrence's rows for occurrences made in an addition order (no occurrence row), a tender
    // occurrence's owner as the tender sets it, and a tender occurrence taken out of its tender, through the texts of 003 AdditionOrder and TenderOccurrence.
    public class VoPurchaseOccurrenceTests
    {
        [Fact]
        public void An_addition_orders_own_occurrences_count_and_an_occurrence_taken_out_of_a_tender_stays_planned()
        {
            WithConnection("vo_purchase_occ_",
                "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
                "INSERT INTO tender (tender_id, name, project_id) VALUES (10, 'Beds', 'P1');" +
                "INSERT INTO tender_addition_order VALUES (41, 10, 30);" +
                "INSERT INTO offered_article (offered_article_id, tender_id, article_id, price) VALUES (70, 10, 60, 50);" +
                "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, tender_id, quantity, tender_quantity) VALUES (80, 'P1', 50, 60, 10, 3, 2);" +
                "INSERT INTO addition_order_occurrence VALUES (95, 41, 30, 10, 70, 50, 2, NULL);",
                (vo, _) =>
                {
                    // AdditionOrder.Value: 2 units at 50.
                    var value = Sql("AdditionOrder", "get_Value", "select");
                    Assert.Equal(100m, (decimal)Rows(vo, value, 41, "P1").Single().Values.Single());

                    // TenderOccurrence.Save of an edited owner: the tender's list (purchase_occurrence) shows it.
                    var save = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TenderOccurrence", "Save", (m, il, i) => true);
                    var update = save.Single(t => t.StartsWith("UPDATE"));
                    Assert.True(CSQLQuery.ExecuteNoneQuery(vo, update, 2, 0, "Tender owner", 80));
                    Assert.Equal("Tender owner", Rows(vo, "SELECT owner FROM purchase_occurrence('tender', ?, ?) WHERE id = ?", 10, "P1", 80).Single()["owner"]);

                    // TenderOccurrence.Save of a deleted occurrence: out of the tender, still in its room.
                    var delete = save.Single(t => t.StartsWith("DELETE"));
                    Assert.True(CSQLQuery.ExecuteNoneQuery(vo, delete, 80));
                    var occurrence = Rows(vo, "SELECT tender_id, quantity FROM occurrence WHERE occurrence_id = ?", 80).Single();
                    Assert.Equal((null, 3), (occurrence["tender_id"] as int?, (int)occurrence["quantity"]));
                });
        }

        [Fact]
        public void An_addition_orders_article_loaded_by_itself_reads_its_counts_from_its_own_query()
        {
            WithConnection("vo_purchase_occ_",
                "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
                "INSERT INTO tender (tender_id, name, project_id) VALUES (10, 'Beds', 'P1');" +
                "INSERT INTO offered_article (offered_article_id, tender_id, article_id, price) VALUES (70, 10, 60, 50);" +
                "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id) VALUES (80, 'P1', 50, 60);" +
                "INSERT INTO addition_order_occurrence VALUES (80, 41, 30, 10, 70, 50, 2, NULL);" +
                "INSERT INTO article_individual (individual_id, no, occurrence_id, tender_id) VALUES (90, '1', 80, 10), (91, '2', 80, 10);" +
                "INSERT INTO consignation_equipment (occurrence_id, individual_id, quantity) VALUES (80, 90, 1);",
                (vo, _) =>
                {
                    // AdditionOrderOccurrenceAccumulated.Load without a query: its own query (tender, agreement,
                    // order, offered article), then quantity and the counts by name: 2 ordered, 2 units, 1 received.
                    var load = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.AdditionOrderOccurrenceAccumulated", "Load", (m, il, i) => true);
                    var row = Rows(vo, load.Single(t => t.StartsWith("SELECT")), 10, 30, 41, 70).Single();
                    Assert.Equal(new[] { 2L, 2L, 2L, 1L }, load.Where(t => !t.StartsWith("SELECT")).Select(name => (long)row[name]));
                });
        }
    }
}
