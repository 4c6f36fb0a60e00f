using System.Linq;
using Npgsql;
using Galtenix.Tests.DataTemplates;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The data the room finishes window's date picker and the tender article specification window load, now that
    // their Inits make the flat window, picker and field data manager. The SQL texts are read from the compiled code and run
    // on the domain schema (server of GALTENIX_TEST_PG), as VoSurfaceTreatmentSqlTests does.
    public class VoFinishesWindowTests
    {
        [Fact]
        public void A_rooms_finishes_of_a_past_day_are_its_values_as_they_stood_then_and_the_picker_starts_at_the_first_change()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                using (var command = new NpgsqlCommand(
                    "INSERT INTO project (id, name) VALUES ('P1', 'Hospital'); INSERT INTO room_function_structure (id, project_id) VALUES (1, 'P1');" +
                    "INSERT INTO room (id, level, room_func_no) VALUES (1, 1, '1.01');" +
                    "INSERT INTO room_surface_treatment_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F', '1', '1', '1', 'C'), ('F', '1', '1', '2', 'C');" +
                    // Field 1 set on the 5th and changed on the 10th; field 2 set on the 6th and removed on the 8th (the trigger logs each).
                    "INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, text_data) VALUES (1, 'F', '1', '1', '1', 'Paint'), (1, 'F', '1', '1', '2', 'Tiles');" +
                    "UPDATE log_room_surface_treatment_data_room SET time = CASE field_no WHEN '1' THEN '2026-01-05 10:00' ELSE '2026-01-06 10:00' END::timestamp;" +
                    "UPDATE room_surface_treatment_data_room SET text_data = 'Wood' WHERE field_no = '1'; DELETE FROM room_surface_treatment_data_room WHERE field_no = '2';" +
                    "UPDATE log_room_surface_treatment_data_room SET time = CASE action WHEN 'UPDATE' THEN '2026-01-10 09:00' ELSE '2026-01-08 09:00' END::timestamp WHERE action <> 'INSERT';", connection))
                    command.ExecuteNonQuery();

                // RoomSurfaceFlatWindow.Load: the first logged day (the picker's range starts the day before).
                var first = CompiledCode.Strings("Galtenix", ".RoomSurfaceFlatWindow", "Load", (m, il, i) => true).Single(t => t.StartsWith("SELECT min"));
                Assert.Equal("20260105", Rows(vo, first, 1).Single().Values.Single());

                // RoomSurfaceTreatmentHistoryFieldDataManager.Get with the picked day as DateTimeSelectionChanged hands it.
                var history = Sql("RoomSurfaceTreatmentHistoryFieldDataManager", "Get", "SELECT");
                string[] Day(string day) => Rows(vo, history, 1, day).OrderBy(r => (string)r["field_no"]).Select(r => (string)r["field_no"] + "=" + r["text_data"]).ToArray();
                Assert.Empty(Day("20260104"));
                Assert.Equal(new[] { "1=Paint", "2=Tiles" }, Day("20260107"));
                Assert.Equal(new[] { "1=Paint" }, Day("20260109"));
                Assert.Equal(new[] { "1=Wood" }, Day("20260110"));
            });
        }

        [Fact]
        public void A_tender_articles_specification_shows_its_articles_data_only_for_a_tender_that_holds_it()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                using (var command = new NpgsqlCommand(
                    "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F', '1', '1', '1', 'C');" +
                    "INSERT INTO tender (tender_id, name) VALUES (7, 'Beds'), (8, 'Chairs'); INSERT INTO tender_article (article_id, tender_id) VALUES (3, 7);" +
                    "INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (3, 'F', '1', '1', '1', 'Oak');", connection))
                    command.ExecuteNonQuery();

                // TenderArticleFieldDataManager.Get (the article's id and its tender's).
                var sql = Sql("TenderArticleFieldDataManager", "Get", "SELECT");
                Assert.Equal("Oak", Rows(vo, sql, 3, 7).Single()["text_data"]);
                Assert.Empty(Rows(vo, sql, 3, 8));
            });
        }
    }
}
