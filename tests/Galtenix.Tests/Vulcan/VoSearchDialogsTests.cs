using System.Linq;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The search tabs of the article and room choose dialogs (ArticleSearchWindow, RoomSearchWindow) now set the query
    // their base's Search hands to SearchManager. The windows can't be made under Mono (they hold a Project): their
    // texts are read from the compiled Init and completed as SearchManager.GetSearchQuery completes them for Search.
    public class VoSearchDialogsTests
    {
        [Fact]
        public void The_article_search_finds_by_number_or_name_within_the_equipment_list_types_responsibilities()
        {
            WithConnection("vo_search_",
                "INSERT INTO article (article_id, article_func_no, name, level_id, responsibility) VALUES (1, '100', 'Bed', 1, 'A'), (2, '101', 'Bedside table', 1, 'B'), (3, '200', 'Chair', 1, 'A');" +
                "INSERT INTO equipment_list_type_responsibility_map VALUES (7, 'A');",
                (vo, _) =>
                {
                    var texts = CompiledCode.Strings("Galtenix", ".ArticleSearchWindow", ".ctor", (m, il, i) => true);
                    var query = texts.Single(t => t.StartsWith("SELECT")) + texts.Single(t => t.Contains("equipment_list_type_id = ?"));
                    var (sql, values) = Complete(query, new object[] { 7, 7 }, "a.article_func_no", "a.name", "bed", "a.article_func_no");

                    Assert.Equal(new[] { 1 }, Rows(vo, sql, values).Select(r => (int)r["article_id"]));
                });
        }

        [Fact]
        public void The_room_search_finds_the_projects_rooms_meeting_the_dialogs_condition()
        {
            WithConnection("vo_search_",
                "INSERT INTO room_function_structure (id, project_id, no, name) VALUES (1, 'P1', '1', 'Ward'), (2, 'P2', '1', 'Ward');" +
                "INSERT INTO room (id, room_func_no, name, level, deleted) VALUES (10, '1.01', 'Bedroom', 1, false), (11, '1.02', 'Bedroom 2', 1, true), (12, '1.01', 'Bedroom', 2, false);",
                (vo, _) =>
                {
                    var texts = CompiledCode.Strings("Galtenix", "Vo.ProjectLibrary.RoomSearchWindow", ".ctor", (m, il, i) => true);
                    // As RoomChooseDialog hands it on: the caller's condition and " and deleted is false".
                    var query = texts.Single(t => t.StartsWith("SELECT")) + texts.Single(t => t.StartsWith("f.project_id")) + "(r.room_func_no LIKE ? and deleted is false) AND ";
                    var (sql, values) = Complete(query, new object[] { "P1", "1.%" }, "r.room_func_no", "r.name", "bed*", "r.room_func_no");

                    var rooms = Rows(vo, sql, values);
                    Assert.Equal(new[] { 10 }, rooms.Select(r => (int)r["id"]));
                    Assert.Equal(false, rooms.Single()["hasanyequipmentlists"]);
                });
        }

        [Fact]
        public void The_zone_chooser_offers_the_zone_types_by_name()
        {
            // ZoneSelectorDialogWithCheckboxes' Init fills its type box (its zones then come by type name: FillZones).
            WithConnection("vo_search_", "INSERT INTO zone_type (name) VALUES ('Fire'), ('Department');", (vo, _) =>
            {
                var types = CompiledCode.Strings("Galtenix", "Vulcan.Vo.ZoneSelectorDialogWithCheckboxes", ".ctor", (m, il, i) => true).Single(t => t.StartsWith("SELECT"));
                Assert.Equal(new[] { "Department", "Fire" }, Rows(vo, types).Select(r => (string)r["name"]));
            });
        }

        // What SearchManager.GetSearchQuery adds for a search on part of a word (Search's criterion 0): the condition over
        // the two columns and the order, with one value per column after the window's parameters. (The manager can't be
        // called here: its signature holds a Project.)
        private static (string, object[]) Complete(string query, object[] parameters, string number, string name, string search, string order)
        {
            var value = "%" + search.Replace("*", "%") + "%";
            return (query + "(" + number + " ILIKE ?  OR " + name + " ILIKE ? ) ORDER BY " + order, parameters.Concat(new object[] { value, value }).ToArray());
        }
    }
}
