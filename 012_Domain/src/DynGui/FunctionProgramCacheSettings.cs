/*
 * Supplies fixed SQL queries for flags, groups, group elements and fields of the function program
 * tables, plus two switches that are always off.
 */
namespace Domain.DynGui
{
    public class FunctionProgramCacheSettings : IDynCacheSettings
    {
        public FunctionProgramCacheSettings()
        {
            // Each flag row gets a constant enable column set to true, so every flag loads as
            // enabled; each query orders by its key columns, with the flag number first, so rows
            // of one flag come together.
            this.FlagQuery = "SELECT *, true AS enable FROM function_program_flag ORDER BY flag_no";
            this.GroupQuery = "SELECT * FROM function_program_group ORDER BY flag_no, group_no";
            this.GroupElementQuery = "SELECT * FROM function_program_group_element ORDER BY flag_no, group_no, group_element_no";
            // Names the field columns one by one instead of selecting all of them.
            this.FieldQuery = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, "
                              + "disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, "
                              + "ifc_property_name, width, height, owner_alignment, guid, data_type FROM function_program_field ORDER BY flag_no, group_no, group_element_no, field_no";
        }

        public string FlagQuery { get; private set; }

        public string GroupQuery { get; private set; }

        public string GroupElementQuery { get; private set; }

        public string FieldQuery { get; private set; }

        /// <summary>
        /// Both switches return false for these tables.
        /// </summary>
        public bool UsePlacement
        {
            get
            {
                return false;
            }
        }

        public bool ContainsElementType
        {
            get
            {
                return false;
            }
        }
    }
}
