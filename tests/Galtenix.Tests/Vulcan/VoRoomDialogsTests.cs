using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The room dialogs' Inits: StandardRoomSelectorDialog fills its list on opening (ConfigureDialog ->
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

        [Fact]
        public void The_room_name_editor_lists_names_their_descriptions_and_their_rooms()
        {
            const string rooms = "INSERT INTO project (id, name) VALUES ('P1', 'Alpha');" +
                "INSERT INTO room_function_structure (id, project_id) VALUES (7, 'P1');" +
                "INSERT INTO room (id, room_func_no, name, description, level) VALUES (1, '1.01', 'Ward', 'Single', 7), (2, '1.02', 'Ward', 'Double', 7), (3, '1.03', 'Ward', 'Single', 7);" +
                "INSERT INTO room_drawing_name VALUES ('Ward', NULL, 'WARD');";
            WithConnection("vo_room_dialogs_", Seed + rooms, (connection, _) =>
            {
                // The names pane (RoomNameListEditorWindowName.RefreshListView): rooms and descriptions per name.
                var names = Rows(connection, CompiledCode.Strings("Galtenix", ".RoomNameListEditorWindowName", "RefreshListView", (m, il, i) => true).Single(t => t.StartsWith("SELECT")));
                Assert.Equal(new[] { ("Office", 0L, 0L, ""), ("Ward", 3L, 2L, "WARD") }, names.Select(r => ((string)r["name"], (long)r["no_occurrences"], (long)r["no_descs"], r["drawing_name"] as string ?? "")));

                // The chosen name's descriptions pane, and the rooms pane of a description (RoomNameRecordCommon._getOccurrences).
                var descriptions = Rows(connection, CompiledCode.Strings("Galtenix", ".RoomNameListEditorWindowDesc", "RefreshListView", (m, il, i) => true).Single(t => t.StartsWith("SELECT")), "Ward");
                Assert.Equal(new[] { ("Double", 1L), ("Single", 2L) }, descriptions.Select(r => ((string)r["description"], (long)r["no_occurrences"])));
                var texts = CompiledCode.Strings("Galtenix", ".RoomNameRecordCommon", "_getOccurrences", (m, il, i) => true);
                var occurrences = Rows(connection, texts.Single(t => t.StartsWith("SELECT")) + texts.Single(t => t.StartsWith("r.name")) + texts.Single(t => t.Contains("r.description=?")) + texts.Single(t => t.StartsWith("ORDER BY")), "Ward", "Single");
                Assert.Equal(new[] { ("1.01", "Alpha"), ("1.03", "Alpha") }, occurrences.Select(r => ((string)r["room_func_no"], (string)r["project_name"])));
            });
        }

        private static IEnumerable<string> Numbers(List<Dictionary<string, object>> rows) => rows.Select(r => (string)r["room_func_no"]);
    }
}
