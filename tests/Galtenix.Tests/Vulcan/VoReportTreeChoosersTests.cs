using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The report option window's tree choosers (ReportOptionWindow.ChooseArticleLevel, ChooseRoomLevel,
    // ChooseTdbSystemClassification, ChooseTenderGroup). Their dialogs can't be made under Mono (they hold a Project), so
    // the trees their Inits build are read from the compiled code and each factory's query (LevelItemTreeWindow's
    // _BuildLevelItems, the project number first) run on the domain schema.
    public class VoReportTreeChoosersTests
    {
        private static string Query(string factory) =>
            string.Concat(CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes." + factory, "get_Query", (m, il, i) => true)
                .Where(t => t.StartsWith("SELECT") || t.StartsWith(") AS no_articles") || t.StartsWith("(select count(*) from tdb_system where classification_id=c.id AND project_id=?)") || t.StartsWith("FROM tdb")));

        [Fact]
        public void The_level_choosers_list_the_projects_item_room_and_system_classification_levels_under_their_top_item()
        {
            WithConnection("vo_report_levels_",
                "INSERT INTO article_func_structure (level_id, no, name, parent) VALUES (2, '1', 'Beds', 1), (1, '1', 'Furniture', NULL);" +
                "INSERT INTO article (article_id, article_func_no, name, level_id) VALUES (60, '100', 'Bed', 2);" +
                "INSERT INTO room_function_structure (id, project_id, no, name, parent) VALUES (3, 'P1', '1', 'Ward', NULL), (4, 'P2', '1', 'Lab', NULL), (5, 'P1', '2', 'Bay', 3);" +
                "INSERT INTO tdb_system_classification (id, parent, name, system_number) VALUES (7, NULL, 'Ventilation', '36'), (8, 7, 'Supply', '361');" +
                "INSERT INTO tdb_system (id, classification_id, project_id, name, system_number) VALUES (9, 8, 'P1', 'Unit 1', '361.1'), (10, 8, 'P2', 'Unit 2', '361.2');", (vo, _) =>
            {
                // Each dialog builds its tree from one factory under a top item, as the tree's own windows do.
                string[] Built(string dialog) => CompiledCode.Constructed("Galtenix", "Desktop.Articles." + dialog, ".ctor").ToArray();
                Assert.Equal(new[] { "ArticleLevelItemFactory", "ArticleLevelTopItem" }, Built("ArticleTreeDialog"));
                Assert.Equal(new[] { "RoomLevelItemFactory", "RoomLevelTopItem" }, Built("RoomTreeDialog"));
                Assert.Equal(new[] { "TdbSystemClassificationLevelItemFactory", "TdbSystemTopItem" }, Built("TdbSystemClassificationTreeDialog"));

                // Parents come before their children (the top levels, parent NULL, first), so each hangs under the one before.
                var items = Rows(vo, Query("ArticleLevelItemFactory"), "P1");
                Assert.Equal(new[] { ("Furniture", 0L), ("Beds", 1L) }, items.Select(r => ((string)r["name"], (long)r["no_articles"])));
                var rooms = Rows(vo, Query("RoomLevelItemFactory"), "P1");
                Assert.Equal(new[] { ("Ward", "1"), ("Bay", "1.2") }, rooms.Select(r => ((string)r["name"], (string)r["full_no"])));
                var systems = Rows(vo, Query("TdbSystemClassificationLevelItemFactory"), "P1");
                Assert.Equal(new[] { ("Ventilation", -1, 0L), ("Supply", 7, 1L) }, systems.Select(r => ((string)r["name"], (int)r["parent"], (long)r["nosystems"])));
            });
        }

        [Fact]
        public void The_tender_group_chooser_lists_the_groups_alone_so_a_group_with_tenders_is_a_final_group()
        {
            WithConnection("vo_report_tender_groups_",
                "INSERT INTO article_tender_structure (level_id, no, name, type, parent) VALUES (1, '1', 'Interior', '3', NULL), (2, '1', 'Furniture', '2', 1), (3, '2', 'Lamps', '2', 1);" +
                "INSERT INTO tender (tender_id, name, tender_no, tender_structure_id, project_id) VALUES (10, 'Beds', 'T1', 2, 'P1');", (vo, _) =>
            {
                // The dialog's tree (TenderGroupTreeWindow) builds from the tender groups' factory alone, not the purchase tree's six.
                Assert.Contains("TenderGroupTreeWindow", CompiledCode.Constructed("Vo.ProjectLibrary", "Vo.ProjectLibrary.TenderGroupTreeDialog", ".ctor"));
                Assert.Equal(new[] { "TenderGroupLevelItemFactory" }, CompiledCode.Constructed("Vo.ProjectLibrary", "Vo.ProjectLibrary.TenderGroupTreeWindow", "get_BuildFactories").Where(t => t.EndsWith("Factory")));

                // Furniture holds a tender, yet no row hangs under it: like Lamps it has no children, a final group OK takes.
                var groups = Rows(vo, Sql("TenderGroupLevelItemFactory", "get_Query", "SELECT"), "P1");
                Assert.Equal(new[] { (1, -1), (2, 1), (3, 1) }, groups.Select(r => ((int)r["id"], (int)r["parent"])));
            });
        }
    }
}
