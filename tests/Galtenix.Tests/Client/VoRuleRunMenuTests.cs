using System.Linq;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Vulcan;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Client
{
    // The rule check results' context menu. RoomArticleQuantityWindow.OpenRuleRunWindow makes a
    // RuleRunWindow and runs its CheckRoom; the window gives its list a RuleRunWindowMenu, which MenuInit fills from the
    // selected row. The window and its menus hold a Project (Mono can't load it): the row is the check's on the schema,
    // the items MenuInit appends are read from the compiled code, and "equipment in room" runs its SQL on the row's ids.
    public class VoRuleRunMenuTests
    {
        [Fact]
        public void A_broken_rules_row_offers_its_room_its_item_and_the_items_equipment_list_in_the_room()
        {
            // An item's load must be <= the room's power: the bed (20) breaks it in room 50 (10).
            const string rule = "INSERT INTO rfp_article_constraint (rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no, article_flag_no, " +
                "article_group_no, article_group_element_no, article_field_no, count_down, operator, severity) VALUES ('1', '1', '1', '1', '1', '1', '1', '1', false, '<=', 2);";
            WithConnection("vo_rulerun_", VoRoomSchemaTests.Seed + rule, (connection, _) =>
            {
                const string window = "Torvoza.Galtenix.RuleRunWindow";
                string[] Texts(string method) => CompiledCode.Strings("Galtenix", window, method, (m, il, i) => true).ToArray();
                Assert.Contains("RuleRunWindowMenu", CompiledCode.Constructed("Galtenix", window, ".ctor"));
                var row = Rows(connection, Texts("CheckRoom").Single(t => t.StartsWith("SELECT")), 50).Single();

                // A row with an item: its room's data sheet, the item, the equipment in the room; VO's MenuCommand sends
                // each item's name to the window.
                var items = Texts("DoBuildMenu").Concat(Texts("CreateSingleEditEquipmentContextMenuItem")).Where(t => t.StartsWith("EDIT")).ToArray();
                Assert.Equal(new[] { "EDITRFP", "EDITARTICLE", "EDITEQUIPMENTINROOM" }, items);
                Assert.Subset(VoActionTableTests.MethodNames("Galtenix", window), items.ToHashSet());

                // The equipment in the room: one room window for each equipment list the item is in there.
                var lists = Rows(connection, Texts("EditEquipmentInRoom").Single(t => t.StartsWith("SELECT")), row["room_id"], row["article_id"]);
                Assert.Equal(new[] { 7 }, lists.Select(r => (int)r["equipment_list_type_id"]));
            });
        }
    }
}
