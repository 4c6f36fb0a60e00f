/*
 * Builds the window cache for room surface treatments from seeded finishes form tables and checks
 * the result. The test inserts two flags in reverse order, and one group, element and numeric
 * field under flag 10. It builds the cache through WindowCacheFactory over the test kernel's
 * ISqlExecuter, then asserts tab mode, flag order, field type and field number.
 */
using System.Linq;
using Desktop.Common.DynGui.Manager;
using Galtenix.Tests.Infrastructure;
using Infrastructure;
using Infrastructure.Data;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Room surface treatments, the finishes tabs of the room and template windows: the project's
    // window cache for them is built by the client's WindowCacheFactory from the finishes form tables.
    [Collection(ConfigureCollection.Name)]
    public class FinishesFormTests
    {
        [Fact]
        public void The_finishes_form_is_built_as_tabs_from_its_tables_in_number_order()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("INSERT INTO room_surface_treatment_flag (flag_no, name, flag_position) VALUES ('20', 'Walls', 2), ('10', 'Floor', 1);" +
                    "INSERT INTO room_surface_treatment_group (flag_no, group_no, group_label, pos_column, pos_row) VALUES ('10', '1', 'Covering', 1, 1);" +
                    "INSERT INTO room_surface_treatment_group_element (flag_no, group_no, group_element_no, group_element_label, group_element_position, label_owner_alignment) VALUES ('10', '1', '1', 'Material', 1, 0);" +
                    "INSERT INTO room_surface_treatment_field (flag_no, group_no, group_element_no, field_no, type, field_label, is_gui, default_num, default_logic, gui_num, gui_logic, read_only, field_position, field_label_show, width, height, owner_alignment, data_type) " +
                    "VALUES ('10', '1', '1', '1', 'N', 'Thickness', false, 0, false, 0, false, false, 1, 1, 100, 20, 0, 0);");

                var cache = new WindowCacheFactory(null, kernel.Get<ISqlExecuter>(), () => null).GetRoomSurfaceTreatmentCache();

                Assert.True(cache.DrawTabs);
                // The flags were inserted 20 first, yet they come back 10 then 20. flag_position
                // and flag_no agree here, so either one could decide the order.
                Assert.Equal(new[] { "10", "20" }, cache.Flags.Select(f => f.FlagNo));
                var field = cache.Flags[0].Groups.Single().GroupElements.Single().Fields.Single();
                // The field's type code 'N' becomes FieldDataType.Number.
                Assert.Equal(FieldDataType.Number, field.Type);
                // The field number joins the flag, group, element and field numbers: '10' + '1' +
                // '1' + '1' gives "10111".
                Assert.Equal("10111", field.No);
                // Flag 20 has no groups but is still listed as a tab, with an empty group list.
                Assert.Empty(cache.Flags[1].Groups);
            }
        }
    }
}
