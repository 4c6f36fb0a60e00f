using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Infrastructure;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // D19/D20: the procurement and consignation perspectives (BuildWindow -> StartPurchaseViewWindow /
    // StartConsignationViewWindow) make PurchaseViewWindow and ConsignationViewWindow, whose Init hands the VO
    // windows their data. Under Mono the path stops at those windows' classes: they (and the factories and
    // ConsignationManager) hold a Project, whose ProjectBase has a WPF ImageSource field Mono can't load. What runs
    // is the SQL their Init sets up, read from the compiled code and run on the program's CSQLQuery against the
    // domain schema (server of GALTENIX_TEST_PG).
    public class VoPurchaseViewTests
    {
        private const string Seed =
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
                var factories = CreatedTypes("Vo.ProjectLibrary", "Vo.ProjectLibrary.PurchaseTreeWindow", ".ctor").Where(t => t.EndsWith("Factory")).ToList();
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

        // The SQL text (the string beginning with start) a method of a Core class holds.
        private static string Sql(string className, string methodName, string start) =>
            CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes." + className, methodName, (m, il, i) => true).Single(t => t.StartsWith(start));

        private static List<Dictionary<string, object>> Rows(Torvoza.Galtenix.SQL.cSQLConnection connection, string sql, params object[] values)
        {
            var query = CSQLQuery.ExecuteQuery(connection, sql, values);
            Assert.True(query.Success, sql);
            var rows = new List<Dictionary<string, object>>();
            for (; !query.EOF; query.Skip(1))
            {
                rows.Add(Enumerable.Range(1, query.FCount).ToDictionary(n => query.FieldName(n), n => query.FieldGetObject(n)));
            }

            return rows;
        }

        // The types whose constructors a method calls (newobj), in IL order.
        private static List<string> CreatedTypes(string assemblyName, string typeName, string methodName)
        {
            var names = new List<string>();
            CompiledCode.Scan(assemblyName, typeName, methodName, (metadata, il, i) =>
            {
                // newobj (0x73) of a constructor another assembly holds (a member reference, table 0x0A).
                if (il[i] == 0x73 && il[i + 4] == 0x0A)
                {
                    var parent = metadata.GetMemberReference(MetadataTokens.MemberReferenceHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)).Parent;
                    if (parent.Kind == HandleKind.TypeReference)
                        names.Add(metadata.GetString(metadata.GetTypeReference((TypeReferenceHandle)parent).Name));
                }
            });
            return names;
        }

        private static void WithDatabase(Action<Torvoza.Galtenix.SQL.cSQLConnection> test)
        {
            TestDatabase.WithOwnDatabase("vo_purchase_", _ => Seed, (server, password) =>
            {
                var connection = new Torvoza.Galtenix.SQL.cSQLConnection();
                Assert.True(connection.ConnectAllParams(string.Empty, server.Username, password, server.Host, server.Port, server.Database));
                try
                {
                    test(connection);
                }
                finally
                {
                    connection.Close();
                }
            });
        }
    }
}
