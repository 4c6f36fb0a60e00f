using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The RFP window's relation requirements page and the consignation equipment search pane now get their
    // project and fields from their Inits. The windows can't be made under Mono (they hold a Project); the SQL their
    // list runs is read from the compiled code and run on the domain schema.
    public class VoRoomWindowsTests
    {
        [Fact]
        public void A_rooms_relation_requirements_are_listed_from_either_end()
        {
            WithConnection("vo_room_windows_",
                "INSERT INTO requirement_definition (id, type, name) VALUES (1, 'Access', 'Next to'), (2, 'Access', 'Away from');" +
                "INSERT INTO requirement_relation (definition_id, from_room, to_room, to_level) VALUES (1, 5, 6, NULL), (2, 7, 5, NULL), (2, 6, 7, NULL);",
                (vo, _) =>
                {
                    // RelationRequirementsInRFPListWindow.Load: the room's id at both ends, by type and name.
                    var load = CompiledCode.Strings("Galtenix", ".RelationRequirementsInRFPListWindow", "Load", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                    var rows = Rows(vo, load, 5, 5);
                    Assert.Equal(new[] { ("Away from", 7, 5), ("Next to", 5, 6) }, rows.Select(r => ((string)r["name"], (int)r["from_room"], (int)r["to_room"])));
                });
        }

        [Fact]
        public void The_consignation_search_finds_units_by_order_and_status_or_not_yet_received()
        {
            WithConnection("vo_room_windows_",
                "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
                "INSERT INTO article_tender_structure (level_id, no, name, type) VALUES (1, '1', 'Furniture', '2');" +
                "INSERT INTO tender (tender_id, name, tender_no, tender_structure_id, project_id) VALUES (10, 'Beds', 'T1', 1, 'P1');" +
                "INSERT INTO supplier (supplier_id, name) VALUES (20, 'Acme'), (21, 'Maker');" +
                "INSERT INTO agreement (agreement_id, name, no, tender_id, supplier_id) VALUES (30, 'Beds deal', 'A1', 10, 20);" +
                "INSERT INTO tender_order (order_id, no, name, locked, agreement_id, tender_id) VALUES (40, 'O1', 'First', true, 30, 10), (42, 'O3', 'Third', true, 30, 10), (43, 'O4', 'Draft', false, 30, 10);" +
                "INSERT INTO room (id, room_func_no, name) VALUES (50, '1.01', 'Ward');" +
                "INSERT INTO article (article_id, article_func_no, name) VALUES (60, '100', 'Bed');" +
                "INSERT INTO offered_article (offered_article_id, tender_id, supplier_id, manufacturer_id, article_id, article_no) VALUES (70, 10, 20, 21, 60, 'X-1');" +
                "INSERT INTO agreement_occurrence VALUES (80, 30, 10, 70, 50, 2, 0, 'Ward'), (81, 30, 10, 70, 50, 1, 0, NULL), (82, 30, 10, 70, 50, 1, 0, NULL);" +
                "INSERT INTO order_occurrence VALUES (80, 40, 30, 10, 2), (81, 42, 30, 10, 1), (82, 43, 30, 10, 1);" +
                "INSERT INTO article_individual (individual_id, no, occurrence_id) VALUES (90, '1', 80), (91, '2', 80);" +
                "INSERT INTO consignation_equipment (occurrence_id, individual_id, quantity, status) VALUES (80, 90, 1, 'OK'), (80, 91, 1, 'Damaged');",
                (vo, _) =>
                {
                    // The search pane's fields fill a ConsignationEquipmentFilter; ConsignationManager.GetEquipmentWithFilter
                    // puts its condition after each half of the order and addition order search query.
                    var texts = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.ConsignationManager", ".ctor", (m, il, i) => true);
                    var order = texts.Single(t => t.Contains("planned_article_name") && t.Contains("FROM order_occurrence"));
                    var addition = texts.Single(t => t.Contains("planned_article_name") && t.Contains("FROM addition_order_occurrence"));
                    object[] Search(Torvoza.Galtenix.Classes.ConsignationEquipmentFilter filter)
                    {
                        filter.Build();
                        var where = " WHERE o.locked IS TRUE AND (" + filter.GetQuery() + ")";
                        var values = filter.GetParams().Concat(filter.GetParams()).Select(u => u.ToObject()).ToArray();
                        return Rows(vo, order + where + " UNION ALL " + addition + where + " ORDER BY article_func_no, room_func_no, article_individual_no ", values)
                            .Select(r => (object)((int)r["occurrence_id"], r["article_individual_no"] as string ?? "")).ToArray();
                    }

                    var received = new Torvoza.Galtenix.Classes.ConsignationEquipmentFilter { Order = "O1" };
                    received.SetIncludeStatus("OK", true);
                    Assert.Equal(new object[] { (80, "100.1") }, Search(received));

                    // Not in consignation: the locked order's unit with no consignation row; the draft order is never searched.
                    Assert.Equal(new object[] { (81, "") }, Search(new Torvoza.Galtenix.Classes.ConsignationEquipmentFilter { NotInConsignation = true }));
                });
        }
    }
}
