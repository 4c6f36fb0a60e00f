/*
 * Holds the four SQL queries that load the room surface treatment GUI definition, and sets both
 * layout switches to false. The flag, group, group element and field queries are sorted by the
 * same leading key columns. Rows therefore arrive nested in flag, then group, then element, then
 * field order.
 */
namespace Domain.DynGui
{
    public class FinishesCacheSettings : IDynCacheSettings
    {
        public FinishesCacheSettings()
        {
            // For each flag row, the extra "enable" column comes from the database function
            // can_access_this_room_surface_treatment_flag applied to its flag_no.
            FlagQuery = "SELECT *, can_access_this_room_surface_treatment_flag(flag_no) AS enable FROM room_surface_treatment_flag ORDER BY flag_no";
            GroupQuery = "SELECT * FROM room_surface_treatment_group ORDER BY flag_no, group_no";
            GroupElementQuery = "SELECT * FROM room_surface_treatment_group_element ORDER BY flag_no, group_no, group_element_no";
            // The LEFT JOIN to PostgreSQL's pg_proc catalog replaces the stored function oid with
            // the function's name (proname), returned as calculate_func. A field with no matching
            // function is still returned, with a null calculate_func. After field_no, the sort
            // also uses width, height and owner_alignment.
            FieldQuery = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, calculate_field, proname as calculate_func, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM room_surface_treatment_field LEFT JOIN pg_proc c ON (c.oid = calculate_func)  ORDER BY flag_no, group_no, group_element_no, field_no, width, height, owner_alignment";
        }

        public string FlagQuery { get; private set; }
        public string GroupQuery { get; private set; }
        public string GroupElementQuery { get; private set; }
        public string FieldQuery { get; private set; }

        /// <summary>
        /// Both flags are constants: placement data and element types are never used for this
        /// cache.
        /// </summary>
        public bool UsePlacement { get { return false; } }
        public bool ContainsElementType { get { return false; } }
    }
}
