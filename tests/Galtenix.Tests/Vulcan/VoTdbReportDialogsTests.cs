using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // What the TDB choosers, the file properties dialog and the report view window now list when they open.
    // The windows can't be made under Mono (they hold a Project), so the SQL their Inits run is read from the compiled
    // code and run on the domain schema.
    public class VoTdbReportDialogsTests
    {
        private const string Tdb =
            "INSERT INTO tdb_system_classification (id, parent, name, system_number) VALUES (2, NULL, 'Ventilation', '361');" +
            "INSERT INTO tdb_component_classification (classification, name, examples, synonyms) VALUES ('JV', 'Fan', 'Supply fan', 'blower'), ('KA', 'Damper', 'Fire damper', 'valve');" +
            "INSERT INTO tdb_system (id, classification_id, project_id, name, system_number) VALUES (5, 2, 'P1', 'Unit 1', '361.1');" +
            "INSERT INTO supplier (supplier_id, name) VALUES (1, 'Fans Ltd');" +
            "INSERT INTO tdb_standard_component (id, name, supplier) VALUES (4, 'Fan 900', 1);" +
            "INSERT INTO tdb_standard_component_classification VALUES (4, 'JV');";

        [Fact]
        public void The_add_component_dialog_opens_with_the_systems_suggested_types_and_a_type_lists_its_standard_components()
        {
            WithConnection("vo_tdb_choose_", Tdb + "INSERT INTO tdb_system_component_classification_suggestion VALUES (2, 'JV', 'Fan');", (vo, _) =>
            {
                string Text(string method) => CompiledCode.Strings("Vo.ProjectLibrary", "Torvoza.Galtenix.Midafen.TdbAbstractChooseTypeAndStandardCompDialog", method, (m, il, i) => true).Single(t => t.TrimStart().StartsWith("SELECT"));

                // The suggestions the dialog opens with (the system's classification), the types a search finds.
                var suggested = Rows(vo, Text("_GetSuggestionsFromSystem"), 2);
                Assert.Equal(("JV", "Fan", "Supply fan"), ((string)suggested.Single()["classification"], (string)suggested.Single()["component_name"], (string)suggested.Single()["examples"]));
                Assert.Equal("KA", (string)Rows(vo, Text("_SearchComponentTypes"), "%valve%", "%valve%", "%valve%", "%valve%").Single()["classification"]);

                // Next: the chosen type's standard components with their supplier.
                var standard = Rows(vo, Text("_GetStandardComponentsForComponentType"), "JV");
                Assert.Equal(("Fan 900", "Fans Ltd"), ((string)standard.Single()["name"], (string)standard.Single()["supplier_name"]));
                Assert.Empty(Rows(vo, Text("_GetStandardComponentsForComponentType"), "KA"));
            });
        }

        [Fact]
        public void A_files_properties_show_its_systems_components_and_folders()
        {
            WithConnection("vo_tdb_file_", Tdb +
                "INSERT INTO tdb_component (id, classification, system, name, project_id, component_number, standard_component_id) VALUES (9, 'JV', 5, 'Fan 1', 'P1', '361.1-JV1', NULL), (10, 'JV', 5, 'Fan 2', 'P1', '361.1-JV2', 4);" +
                "INSERT INTO tdb_file (fileid, document_name, project_id) VALUES (7, 'fan.pdf', 'P1'), (8, 'other.pdf', 'P1');" +
                "INSERT INTO tdb_system_file_map VALUES (7, 5); INSERT INTO tdb_component_file_map VALUES (7, 9), (8, 10); INSERT INTO tdb_standard_component_file_map VALUES (7, 4);" +
                "INSERT INTO tdb_file_folder (folder_id, name, project_id) VALUES (3, 'Manuals', 'P1'), (4, 'Drawings', 'P1');" +
                "INSERT INTO tdb_folder_file_map (fileid, document_name, folder_id) VALUES (7, 'fan.pdf', 3);", (vo, _) =>
            {
                // TdbFileRecord.LoadMaps, which the dialog runs for a stored file (its OK writes both lists back): the
                // components mapped to the file, its systems, the components whose standard component has it, its folders.
                var maps = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TdbFileRecord", "LoadMaps", (m, il, i) => true)
                    .Where(t => t.TrimStart().StartsWith("SELECT")).ToList();
                Assert.Equal(4, maps.Count);
                var found = maps.Select(sql => Rows(vo, sql, "P1", 7).Select(r => (string)r["name"]).ToList()).ToList();
                Assert.Equal(new[] { "Fan 1" }, found[0]);
                Assert.Equal(new[] { "Unit 1" }, found[1]);
                Assert.Equal(new[] { "Fan 2" }, found[2]);
                Assert.Equal(new[] { "Manuals" }, found[3]);

                // Choose (TdbChooseFolderTreeDialog): the project's folders to pick from (TdbFileFolderFactory.Query).
                var folders = CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes.TdbFileFolderFactory", "get_Query", (m, il, i) => true).Single(t => !t.Contains("component_folder"));
                Assert.Equal(new[] { "Drawings", "Manuals" }, Rows(vo, folders, "P1").Select(r => (string)r["name"]));
            });
        }

        [Fact]
        public void The_report_view_lists_the_levels_and_the_reports_a_user_may_run()
        {
            WithConnection("vo_report_tree_",
                "INSERT INTO report_level (level_id, name, parent, built_in) VALUES (1, 'Rooms', NULL, true);" +
                "INSERT INTO report (report_id, name, module, parent, built_in, shared, created_by) VALUES " +
                "(1, 'Room list', 'room', 1, true, false, 'admin'), (2, 'My rooms', 'room', NULL, false, false, current_user), " +
                "(3, 'Their rooms', 'room', NULL, false, false, 'someone'), (4, 'Orders', 'purchase', 1, true, false, 'admin');" +
                "INSERT INTO export (name, type, module) VALUES ('Room sheet', 'WORDML', 'room'), ('Order list', 'CSV', 'purchase');", (vo, _) =>
            {
                // ReportTreeWindow.BuildReportTreeView, as the report view window's Init has it build its tree: the levels,
                // then the reports of the modules the user's rights allow (here only rooms), built in, shared or his own.
                var texts = CompiledCode.Strings("Galtenix", ".ReportTreeWindow", "BuildReportTreeView", (m, il, i) => true);
                Assert.Equal("Rooms", (string)Rows(vo, texts.Single(t => t.StartsWith("SELECT * FROM report_level")), "P1").Single()["name"]);
                var sql = texts.Single(t => t.StartsWith("SELECT report_id")) + "WHERE (module = 'room')" + texts.Single(t => t.StartsWith(" AND (built_in")) + " ORDER BY parent, name";
                Assert.Equal(new[] { "Room list", "My rooms" }, Rows(vo, sql).Select(r => (string)r["name"]));
                // The built-in Word and other exports of the same modules.
                Assert.Equal("Room sheet", (string)Rows(vo, texts.Single(t => t == "SELECT * FROM export ") + "WHERE (module = 'room') ORDER BY type, name").Single()["name"]);
            });
        }
    }
}
