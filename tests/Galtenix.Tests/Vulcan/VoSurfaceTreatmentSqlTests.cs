using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;
using static Galtenix.Tests.Vulcan.VoDatabase;

namespace Galtenix.Tests.Vulcan
{
    // The VO room surface treatment (finishes) windows and classes (003 Room, the RoomSurfaceTreatment field data
    // managers, 021/014 RoomManager and the dependent list, 060's exporter) and the existing equipment data sheet
    // (ExistingArticleFieldDataManager) read and write the room_surface_treatment_* tables and functions and
    // get_existing_article_data of the domain schema. Their SQL texts are read from the compiled code, as VoTdbSqlTests
    // reads the TDB ones (server of GALTENIX_TEST_PG).
    public class VoSurfaceTreatmentSqlTests
    {
        [Fact]
        public void The_compiled_surface_treatment_statements_find_their_tables_columns_and_functions()
        {
            // Explained (nothing runs); only names of other areas' gaps (README) are let pass: the item occurrence function
            // and the template's core log that some room texts join in.
            var statements = Statements(@"room_surface_treatment|get_existing_article_data");
            var result = default((List<string> Failures, int Ran));
            VoTdbSqlTests.WithDatabase((vo, connection) => result = Check(vo, statements, "EXPLAIN ", t => false, @"\b(article_occurence|log_standard_room)\b"));

            Assert.True(result.Failures.Count == 0, string.Join("\n", result.Failures));
            Assert.True(result.Ran > 30, result.Ran + " of " + statements.Count + " statements explained");
        }

        [Fact]
        public void A_room_derived_from_a_template_is_listed_under_it_with_its_values_over_the_templates()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                using (var command = new NpgsqlCommand(
                    "INSERT INTO project (id, name) VALUES ('P1', 'Hospital'); INSERT INTO room_function_structure (id, project_id) VALUES (1, 'P1');" +
                    "INSERT INTO standard_room (id, room_func_no, name) VALUES (10, 'T1', 'Office'); INSERT INTO room (id, level, room_func_no) VALUES (1, 1, '1.01');" +
                    "INSERT INTO room_surface_treatment_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F', '1', '1', '1', 'C'), ('F', '1', '1', '2', 'C');" +
                    "INSERT INTO room_surface_treatment_data_std_room (room, flag_no, group_no, group_element_no, field_no, text_data) VALUES (10, 'F', '1', '1', '1', 'Paint'), (10, 'F', '1', '1', '2', 'Tiles');", connection))
                    command.ExecuteNonQuery();

                // Room.CreateDerivedRoomSurfaceTreatment (the room's id as text, as it hands it), then a value of the
                // room's own as RoomSurfaceTreatmentFieldData saves it.
                var create = Sql("Room", "CreateDerivedRoomSurfaceTreatment", "SELECT");
                Assert.True(new Vo.Library.SQLQuery(vo, create, new global::Vulcan.__Array(new global::Vulcan.__Usual[] { "1", 10 })).Success, create);
                Assert.True(CSQLQuery.ExecuteNoneQuery(vo, "INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, text_data) VALUES (?, 'F', '1', '1', '2', 'Wood')", 1));

                // The template's dependent rooms (DependentRoomSurfaceTreatmentListWindow.ChangeRoom) with the status text.
                var listed = Rows(vo, CompiledCode.Strings("Galtenix", ".DependentRoomSurfaceTreatmentListWindow", "ChangeRoom", (m, il, i) => true).Single(t => t.Contains("SELECT")), 10).Single();
                Assert.Equal(("1.01", "Derived from template T1 - Office"), ((string)listed["room_func_no"], (string)listed["room_surface_treatment_type_text"]));

                // The room's values (RoomSurfaceTreatmentFieldDataManager.Get): its own over the template's, the rest the template's.
                var values = Rows(vo, Sql("RoomSurfaceTreatmentFieldDataManager", "Get", "SELECT"), 1).OrderBy(r => (string)r["field_no"])
                    .Select(r => ((string)r["text_data"], (string)r["tablename"], r["std_text_data"] as string)).ToList();
                Assert.Equal(new[] { ("Paint", "room_surface_treatment_data_std_room", "Paint"), ("Wood", "room_surface_treatment_data_room", "Tiles") }, values);
            });
        }

        [Fact]
        public void An_existing_items_data_sheet_gives_its_own_values_over_its_planned_items()
        {
            VoTdbSqlTests.WithDatabase((vo, connection) =>
            {
                using (var command = new NpgsqlCommand(
                    "INSERT INTO article_field (flag_no, group_no, group_element_no, field_no, type) VALUES ('F', '1', '1', '1', 'C'), ('F', '1', '1', '2', 'C');" +
                    "INSERT INTO article_existing_equipment (id, article_id) VALUES (5, 3);" +
                    "INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (3, 'F', '1', '1', '1', 'Oak'), (3, 'F', '1', '1', '2', 'Steel');" +
                    "INSERT INTO existing_article_data (existing_article_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (5, 'F', '1', '1', '2', 'Plastic');", connection))
                    command.ExecuteNonQuery();

                // ExistingArticleFieldDataManager.Get: the planned item's value where the existing item has none of its own.
                var values = Rows(vo, Sql("ExistingArticleFieldDataManager", "Get", "SELECT"), 5)
                    .Select(r => ((string)r["text_data"], (string)r["tablename"], r["std_text_data"] as string)).ToList();
                Assert.Equal(new[] { ("Oak", "article_data", "Oak"), ("Plastic", "existing_article_data", "Steel") }, values);
            });
        }
    }
}
