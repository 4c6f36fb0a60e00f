/*
 * Supplies the SQL for a dynamic GUI cache over the rfp_ flag, group, group element and field
 * tables, with placements and element types both off.
 */
using System;

namespace Domain.DynGui
{
    public class RDSCacheSettings : IDynCacheSettings
    {
        public RDSCacheSettings()
        {
            // The enable column comes from the database function can_access_this_rfp_flag for each
            // flag_no, so flags can load disabled. The group, element and field queries are not
            // filtered by it.
            FlagQuery =
                "SELECT *, can_access_this_rfp_flag(flag_no) AS enable FROM rfp_flag ORDER BY flag_no";
            GroupQuery = "SELECT * FROM rfp_group ORDER BY flag_no, group_no";
            GroupElementQuery =
                "SELECT * FROM rfp_group_element ORDER BY flag_no, group_no, group_element_no";
            FieldQuery =
                "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM rfp_field ORDER BY flag_no, group_no, group_element_no, field_no";
        }

        public String FlagQuery { get; private set; }

        public String GroupQuery { get; private set; }

        public String GroupElementQuery { get; private set; }

        public String FieldQuery { get; private set; }

        public bool UsePlacement { get { return false; } }

        public bool ContainsElementType { get { return false; } }


    }
}
