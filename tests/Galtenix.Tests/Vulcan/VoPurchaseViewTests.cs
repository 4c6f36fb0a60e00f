using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Infrastructure;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The procurement and consignation perspectives (BuildWindow -> StartPurchaseViewWindow /
    // StartConsignationViewWindow) make PurchaseViewWindow and ConsignationViewWindow, whose Init hands the VO
    // windows their data. Under Mono the path stops at those windows' classes: they (and the factories and
    // ConsignationManager) hold a Project, whose ProjectBase has a WPF ImageSource field Mono can't load. What runs
    // is the SQL their Init sets up, read from the compiled code and run on the program's CSQLQuery against the
    // domain schema (server of GALTENIX_TEST_PG).
    public class VoPurchaseViewTests
    {
        internal const string Seed =
            "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
            "INSERT INTO article_tender_structure (level_id, no, name, type) VALUES (1, '1', 'Furniture', '2');" +
            "INSERT INTO tender (tender_id, name, tender_no, tender_structure_id, project_id) VALUES (10, 'Beds', 'T1', 1, 'P1');" +
            "INSERT INTO supplier (supplier_id, name) VALUES (20, 'Acme'), (21, 'Maker');" +
            "INSERT INTO offer (tender_id, supplier_id, no) VALUES (10, 20, 1);" +
            "INSERT INTO agreement (agreement_id, name, no, tender_id, supplier_id) VALUES (30, 'Beds deal', 'A1', 10, 20);" +
            "INSERT INTO tender_order (order_id, no, name, locked, agreement_id, tender_id) VALUES (40, 'O1', 'First', true, 30, 10), (41, 'O2', 'More', true, 30, 10);" +
            "INSERT INTO tender_addition_order VALUES (41, 10, 30);" +
            "INSERT INTO room (id, room_func_no, name) VALUES (50, '1.01', 'Ward'), (51, '1.02', 'Office');" +
            "INSERT INTO article (article_id, article_func_no, name) VALUES (60, '100', 'Bed');" +
            "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, manufacturer_id, article_id, article_no) VALUES (70, 10, 20, 21, 60, 'X-1');" +
            "INSERT INTO agreement_occurrence VALUES (80, 30, 10, 70, 50, 2, 0, 'Ward'), (81, 30, 10, 70, 51, 1, 0, NULL);" +
            "INSERT INTO order_occurrence VALUES (80, 40, 30, 10, 2), (81, 40, 30, 10, 1);" +
            "INSERT INTO article_individual (individual_id, no, occurrence_id) VALUES (90, '1', 80), (91, '2', 80);" +
            "INSERT INTO consignation_equipment (occurrence_id, individual_id, quantity, followup, status) VALUES (80, 90, 1, true, 'OK');" +
            "INSERT INTO consignation_order_status_type VALUES ('Delivery', 1);" +
            "INSERT INTO consignation_order_status_option VALUES ('Delivery', 'Done', 2), ('Delivery', 'Planned', 1);";

        [Fact]
        public void The_purchase_tree_hangs_each_level_of_the_project_under_the_one_before()
        {
            WithDatabase(connection =>
            {
                // The factories PurchaseTreeWindow's Init builds the tree from, in its order, each with its query on
                // the project number (LevelItemTreeWindow._BuildLevelItems).
                var factories = CompiledCode.Constructed("Vo.ProjectLibrary", "Vo.ProjectLibrary.PurchaseTreeWindow", "get_BuildFactories").Where(t => t.EndsWith("Factory")).ToList();
                Assert.Equal(new[] { "TenderGroupLevelItemFactory", "TenderLevelItemFactory", "OfferLevelItemFactory", "AgreementLevelItemFactory", "OrderLevelItemFactory", "AdditionOrderLevelItemFactory" }, factories);
                var rows = factories.Select(f => Rows(connection, Sql(f, "get_Query", "SELECT"), "P1")).ToList();

                Assert.Equal(-1, (int)rows[0].Single()["parent"]);
                Assert.Equal(1, (int)rows[1].Single()["parent"]);
                Assert.Equal(10, (int)rows[2].Single()["tender_id"]);
                Assert.Equal(10, (int)rows[3].Single()["tender_id"]);
                Assert.Equal((40, 30), ((int)rows[4].Single()["order_id"], (int)rows[4].Single()["agreement_id"]));
                Assert.Equal((41, 30), ((int)rows[5].Single()["order_id"], (int)rows[5].Single()["agreement_id"]));
            });
        }

        [Fact]
        public void A_selected_orders_articles_and_units_show_what_was_received()
        {
            WithDatabase(connection =>
            {
                // The status types the list's columns come from, grouped in order by ConsignationManager.
                var statuses = Rows(connection, Sql("ConsignationManager", "LoadConsignationOrderStatus", "SELECT"));
                Assert.Equal(new[] { "Planned", "Done" }, statuses.Select(r => (string)r["status"]));

                // The order's tab reads its articles by OrderAccumulatedQuery (the accumulated query and its group part).
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.ConsignationManager", ".ctor", (m, il, i) => true);
                var accumulated = texts.Single(t => t.StartsWith("SELECT art.*") && t.Contains("FROM order_occurrence")) + texts.Single(t => t.StartsWith(" GROUP BY"));
                var article = Rows(connection, accumulated, 40).Single();
                Assert.Equal(("Bed", "Maker"), ((string)article["name"], (string)article["manufacturer_name"]));
                Assert.Equal((3, 1L, 3L, 1L, true), ((int)(long)article["quantity_ordered"], (long)article["quantity_received"], (long)article["order_count"], (long)article["received_count"], (bool)article["any_followup"]));

                // One unit a row (two individuals, one occurrence without): OfferedArticle.GetConsignationOrderEquipment.
                var units = Rows(connection, texts.Single(t => t.StartsWith("SELECT oo.") && t.Contains("FROM order_occurrence") && !t.Contains("evaluation_sum")) +
                    Sql("OfferedArticle", "GetConsignationOrderEquipment", "WHERE"), 40, 30, 70);
                Assert.Equal(new[] { "100.1", "100.2", "" }, units.Select(u => u["article_individual_no"] as string ?? ""));
                Assert.Equal(new[] { "OK", "", "" }, units.Select(u => u["status"] as string ?? ""));
                Assert.Equal(new[] { 1, 1, 1 }, units.Select(u => (int)u["ordered_quantity"]));
            });
        }

        // The procurement and consignation classes of Core (CsLibrary) and of the client (Galtenix), by full name.
        private static readonly string[] CoreClasses = { "Order", "AdditionOrder", "OfferedArticle", "Tender", "TenderArticle", "Agreement", "AgreementFieldDataManager", "AdditionOrderOccurrenceAccumulated", "OrderOccurrenceAccumulated", "Offer", "ConsignationManager", "OfferedArticleFieldData", "EvaluationMatrixRecord", "LifetimeCost", "LifetimeCostYear" };
        private static readonly string[] ClientClasses = { ".ArticleRoomOccurrenceListWindow", ".PurchaseExcelExportImportManager", ".ChangeEvaluationMatrixDialog", ".AgreementPurchaseCostListWindow", ".ConsignationEquipmentWindow", ".LifeTimeCostListWindow", ".OfferChooseAOWin", ".TenderGroupAdminTreeWindow", ".TenderOfferedArticlesOverviewWindow", ".ConsignationExcelUpdaterDialog", "Vo.AgreementChooseAOWin", "Vo.ProjectLibrary.TenderGroupStatisticsWindow", "Vo.ProjectLibrary.TenderSendtListWindow", "Vo.ProjectLibrary.TenderGroupSupplierListWindowNew", "Torvoza.Galtenix.Gui.Windows.ConsignationArticleWindow", "Torvoza.Galtenix.Gui.ListWindow.PurchaseCost.OrderPurchaseCostListWindow", "Torvoza.Galtenix.Gui.ListWindow.PurchaseCost.TenderPurchaseCostListWindow" };

        // Texts finished elsewhere: ConsignationManager's accumulated queries (their GROUP BY is another text, see
        // above) and its order equipment query (its WHERE is OfferedArticle's), Order's and Tender's article lists, TenderArticle's
        // room list (their filters and GROUP BY follow per branch), TableEditorDialog's insert (the table comes after).
        private static readonly string[] Unfinished = { "SELECT art.*", "SELECT oo.occurrence_id, 0 AS quantity_id", "SELECT a.article_func_no, a.article_id, a.name", "SELECT a.article_id, a.article_func_no, a.name, a.bim_id, a.budget_group, a.responsibility, a.price, sum(toc", "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.description,  p.occurrence_id", "INSERT INTO " };

        private const string Occurrences =
            "INSERT INTO tender_article (article_id, tender_id, name, price, lifetime) VALUES (60, 10, 'Bed', 500, 2);" +
            "INSERT INTO occurrence (occurrence_id, project_id, room_id, article_id, tender_id, quantity, existing_quantity, tender_quantity, tender_quantity_option) VALUES (80, 'P1', 50, 60, 10, 3, 1, 2, 0), (81, 'P1', 51, 60, 10, 1, 0, 1, 1);" +
            "UPDATE offered_article SET price = 1000;";

        [Fact]
        public void An_offered_articles_price_is_corrected_in_the_base_currency_and_its_lifetime_costs_added()
        {
            WithDatabase(connection =>
            {
                // Its tender article's lifetime (2 years) gives the cost rows (DemandListWindow), LifetimeCost writes their prices.
                Rows(connection, "SELECT generate_lifetimecost(?, NULL)", 70);
                var update = Sql("LifetimeCost", null, "UPDATE");
                Rows(connection, update, 120, 70, "Service", 1);
                Rows(connection, update, 80, 70, "Service", 2);
                var prices = Rows(connection, Sql("OfferedArticle", "UpdatePrices", "SELECT"), 70).Single();
                var corrected = (decimal)prices["currency_calculated_price"] + (decimal)prices["sum_price_corrections"];

                // CorrectedPrice: 1000 with -10 EUR at 5; LifetimeCostPrice adds 120 + 80 (no discount rate).
                Assert.Equal((950m, 1150m), (corrected, corrected + (decimal)prices["present_value"]));
            }, Occurrences + "INSERT INTO currency VALUES ('EUR', '', 5); INSERT INTO price_correction (offered_article_id, comment, value, currency) VALUES (70, 'Freight', -10, 'EUR');" +
               "INSERT INTO lifetimecost_category VALUES ('Service', 1);");
        }

        [Fact]
        public void A_tenders_occurrences_carry_what_was_tendered_agreed_ordered_and_received()
        {
            WithDatabase(connection =>
            {
                var rows = Rows(connection, "SELECT * FROM purchase_occurrence('tender', ?, ?) ORDER BY occurrence_id", 10, "P1");
                Assert.Equal(new[] { (80, 2, 2, 2, 2, 1, 2), (81, 1, 1, 1, 1, 0, 0) }, rows.Select(r => ((int)r["occurrence_id"], (int)r["net_quantity"], (int)r["tender_quantity"], (int)r["agreement_quantity"], (int)r["ordered_quantity"], (int)(r["received_quantity"] as int? ?? 0), (int)r["individual_count"])));

                // Order's sum of the ordered quantities at the offered price.
                Assert.Equal(3000m, (decimal)Rows(connection, Sql("Order", null, "select sum(value_to_base_currency(oa.price, oa.currency)*po.ordered_quantity)"), 40, "P1").Single().Values.Single());
            }, Occurrences);
        }

        [Fact]
        public void A_tenders_items_page_lists_its_articles_over_their_rooms()
        {
            WithDatabase(connection =>
            {
                // TenderMainAOWin loads Tender.Occurrences (its select and GROUP BY), TenderOIRWin the selected article's rooms.
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.Tender", "get_Occurrences", (m, il, i) => true);
                var article = Rows(connection, texts.Single(t => t.StartsWith("SELECT")) + texts.Single(t => t.StartsWith(" GROUP BY")), 10, "P1").Single();
                Assert.Equal((60, 3L, 1L), ((int)article["article_id"], (long)article["quantity"], (long)article["quantity_option"]));
                var rooms = Rows(connection, Sql("TenderArticle", "get_Occurrences", "SELECT"), 10, "P1", 60);
                Assert.Equal(new[] { ("1.01", 2, 0), ("1.02", 1, 1) }, rooms.Select(r => ((string)r["room_func_no"], (int)r["quantity"], (int)r["quantity_option"])));
            }, Occurrences);
        }

        [Fact]
        public void A_tenders_value_page_shows_its_budget_and_what_was_tendered_and_agreed()
        {
            WithDatabase(connection =>
            {
                // CostSumWindow binds the budget and option Tender.Load reads (its Load shows their sum) and the values it reloads (Tender.LoadValues).
                var tender = Rows(connection, Sql("Tender", "Load", "SELECT"), 10).Single();
                Assert.Equal((2000m, 500m), ((decimal)tender["budget_price"], (decimal)tender["budget_price_option"]));
                var values = Rows(connection, Sql("Tender", "LoadValues", "SELECT sum(ta.price"), 10).Single();
                Assert.Equal((1500m, 500m, 3000m), ((decimal)values["cost_tender"], (decimal)values["cost_option"], (decimal)values["sum_quantity_agreement"]));
                Assert.Equal(900m, (decimal)Rows(connection, Sql("Tender", "LoadValues", "SELECT sum(sum_purchase)"), 10).Single()["sum_purchase"]);
            }, Occurrences + "UPDATE tender SET budget_price = 2000, budget_price_option = 500; UPDATE agreement SET sum_purchase = 900;");
        }

        [Fact]
        public void New_agreements_and_orders_are_numbered_on_and_units_are_made_and_removed()
        {
            WithDatabase(connection =>
            {
                Assert.Equal("5", (string)Rows(connection, Sql("Agreement", "Save", "SELECT nextval"), "agreement_agreement_id_seq", 10).Single()["create_agreement_no"]);
                Assert.Equal("1", (string)Rows(connection, Sql("Order", "Save", "SELECT nextval"), "tender_order_order_id_seq", 30).Single()["create_order_no"]);

                // Order 40 holds 2 units of occurrence 80 (both made) and 1 of 81: one more, numbered on.
                Rows(connection, Sql("OfferedArticle", "CreateIndividuals", "SELECT create_order_individuals"), 70, 40, 30, 10);
                Assert.Equal(new[] { "1", "2", "3" }, Rows(connection, "SELECT no FROM article_individual ORDER BY no").Select(r => (string)r["no"]));

                // Removing an agreement's units keeps the one received (90).
                var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.OfferedArticle", "RemoveIndividuals", (m, il, i) => true);
                Rows(connection, texts[0] + " agreement_occurrence " + texts[1], 70, 30, 10);
                Assert.Equal(new[] { 90 }, Rows(connection, "SELECT individual_id FROM article_individual").Select(r => (int)r["individual_id"]));
            }, Occurrences + "INSERT INTO agreement (agreement_id, no, tender_id) VALUES (31, '4', 10);");
        }

        [Fact]
        public void Every_procurement_and_consignation_text_runs_on_the_schema()
        {
            WithDatabase(connection =>
            {
                // Order's hole is its occurrence table. A text the code finishes per branch ("{}") or elsewhere runs with its
                // pieces as they stand: where it parses, it must name nothing the schema lacks (relation, column, function).
                var texts = CoreClasses.SelectMany(c => Texts("CsLibrary", "Torvoza.Galtenix.Classes." + c)).Concat(ClientClasses.SelectMany(c => Texts("Galtenix", c)))
                    .Select(t => t.StartsWith("SELECT status, sum(") || t.StartsWith("SELECT (SELECT sum(quantity) FROM {}") ? t.Replace("{}", "order_occurrence") : t).Distinct().ToList();
                var whole = new HashSet<string>(texts.Where(t => !t.Contains("{}") && !Unfinished.Any(t.StartsWith)));
                var failed = Check(connection, texts.Select(t => t.Replace("{}", string.Empty)), string.Empty, whole.Contains).Failures;
                Assert.True(failed.Count == 0, texts.Count + " texts, failed:\n" + string.Join("\n", failed));
            });
        }

        // The SQL texts a type's methods hold: each literal that begins a statement, joined with the literals after it in
        // its method that carry it on (those beginning with a blank, a bracket, a comma or a clause word). Where the code
        // puts a computed piece or a branch between two of them (an ldstr not right after the last, nor after a call that
        // joins them), the text holds "{}".
        private static List<string> Texts(string assemblyName, string typeName)
        {
            var statement = new System.Text.RegularExpressions.Regex(@"^\s*\(*\s*(SELECT|INSERT|UPDATE|DELETE)\s", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var part = new System.Text.RegularExpressions.Regex(@"^(\s|[,()]|(FROM|WHERE|AND|OR|ORDER BY|GROUP BY|JOIN|LEFT JOIN|UNION|LIMIT|VALUES|SET)\s)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var texts = new List<string>();
            var open = false;
            var last = 0;
            CompiledCode.Scan(assemblyName, typeName, null, (metadata, il, i) =>
            {
                open &= i > 0;
                if (il[i] != 0x72 || il[i + 4] != 0x70)
                    return;
                var text = metadata.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF));
                if (statement.IsMatch(text))
                    texts.Add(text);
                else if (open && part.IsMatch(text))
                    texts[texts.Count - 1] += (i - last == 5 || (i - last == 10 && il[last + 5] == 0x28) ? "" : "{}") + text;
                open |= statement.IsMatch(text);
                last = i;
            });
            return texts;
        }

        private static void WithDatabase(Action<Torvoza.Galtenix.SQL.cSQLConnection> test, string rows = "") =>
            WithConnection("vo_purchase_", Seed + rows, (connection, _) => test(connection));
    }
}
