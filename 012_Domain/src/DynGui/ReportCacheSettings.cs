/*
 * Supplies the SQL for a dynamic GUI cache over the report_ flag, group, group element and field
 * tables. Every flag row gets a constant true enable column, and rows sort by their numbering keys
 * from flag downward. Neither placements nor element types are used.
 */
using System;

namespace Domain.DynGui
{
    public class ReportCacheSettings : IDynCacheSettings
    {
        public ReportCacheSettings()
        {
            FlagQuery = "SELECT *, TRUE AS enable FROM report_flag ORDER BY flag_no";
            GroupQuery = "SELECT * FROM report_group ORDER BY flag_no, group_no";
            GroupElementQuery = "SELECT * FROM report_group_element ORDER BY flag_no, group_no, group_element_no";
            FieldQuery = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid,data_type FROM report_field ORDER BY flag_no, group_no, group_element_no, field_no";
        }

        public String FlagQuery { get; private set; }

        public String GroupQuery { get; private set; }

        public String GroupElementQuery { get; private set; }

        public String FieldQuery { get; private set; }

        public bool UsePlacement { get { return false; } }

        public bool ContainsElementType { get { return false; } }
    }
}
