using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The room dialogs' Inits (issue 49): StandardRoomSelectorDialog fills its list on opening (ConfigureDialog ->
    // FillListView) and SelectRoomNameDialog offers the project's room names and their descriptions
    // (RoomPreferencesManager.RoomNames, PossibleDescriptions). The dialogs hold a Project, which Mono can't load; what
    // runs is the SQL they run, read from the compiled code, on the domain schema.
    public class VoRoomDialogsTests
    {
        private const string Seed =
            "INSERT INTO equipment_list_type (id, name) VALUES (1, 'Furniture'), (2, 'Medical');" +
            "INSERT INTO standard_room (id, room_func_no, name, template_type, equipment_list_type_id) VALUES " +
            "(1, '01', 'Ward', NULL, NULL), (2, '02', 'Ward furniture', 'E', 1), (3, '03', 'Ward devices', 'E', 2), (4, '04', 'Ward RFP', 'R', NULL), (5, '05', 'Ward surfaces', 'S', NULL);" +
            "INSERT INTO room_name VALUES ('Office'), ('Ward');" +
            "INSERT INTO room_name_description VALUES ('Ward', 'Double'), ('Ward', 'Single');";

        [Fact]
        public void The_standard_room_selector_lists_the_kind_its_radio_button_chooses()
        {
            WithConnection("vo_room_dialogs_", Seed, (connection, _) =>
            {
                // "All" as the equipment template choice opens it (standard rooms, the first list type's templates), with
                // RFP templates offered: its parts in FillListView's order.
                var texts = CompiledCode.Strings("Galtenix", ".StandardRoomSelectorDialog", "FillListView", (m, il, i) => true);
                var all = texts.Single(t => t.StartsWith("SELECT id, room_func_no")) + texts.Single(t => t.Contains("template_type = 'E'")) +
                    texts.Single(t => t.Contains("template_type = 'R'")) + texts.Single(t => t.Trim() == "ORDER BY room_func_no");
                Assert.Equal(new[] { "01", "02", "04" }, Numbers(Rows(connection, all, 1)));

                // An equipment list type's own button: its templates alone.
                var equipment = texts.Distinct().Single(t => t.Contains("template_type='E'"));
                Assert.Equal(new[] { "03" }, Numbers(Rows(connection, equipment, 2)));
                Assert.Equal(new[] { "05" }, Numbers(Rows(connection, texts.Single(t => t.Contains("template_type='S'")))));
            });
        }

        [Fact]
        public void The_room_name_dialog_offers_every_name_and_the_chosen_names_descriptions()
        {
            WithConnection("vo_room_dialogs_", Seed, (connection, _) =>
            {
                // LoadRoomNameAndDescription groups the rows by name: a name without descriptions still comes once.
                var rows = Rows(connection, Sql("RoomPreferencesManager", "LoadRoomNameAndDescription", "SELECT name"));
                Assert.Equal(new[] { "Office", "Ward", "Ward" }, rows.Select(r => (string)r["name"]));
                Assert.Equal(new[] { null, "Double", "Single" }, rows.Select(r => r["description"] as string));
            });
        }

        private static IEnumerable<string> Numbers(List<Dictionary<string, object>> rows) => rows.Select(r => (string)r["room_func_no"]);
    }
}
