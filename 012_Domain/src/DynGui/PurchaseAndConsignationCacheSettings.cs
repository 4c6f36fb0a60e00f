/*
 * Supplies the SQL for a dynamic GUI cache over the purchase_ flag, group, group element and field
 * tables, covering every placement, consignation ones included. Each flag row gets a constant true
 * enable column. Placements are used and element types are not; both are set once in the
 * constructor and never change afterwards.
 */
using System;

namespace Domain.DynGui
{
    public class PurchaseAndConsignationCacheSettings : IDynCacheSettings
    {
        public PurchaseAndConsignationCacheSettings()
        {
            FlagQuery = "SELECT *, TRUE AS enable FROM purchase_flag ORDER BY flag_no";
            GroupQuery = "SELECT * FROM purchase_group ORDER BY flag_no, group_no";
            GroupElementQuery = "SELECT * FROM purchase_group_element ORDER BY flag_no, group_no, group_element_no";
            FieldQuery = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM purchase_field ORDER BY flag_no, group_no, group_element_no, field_no";
            ContainsElementType = false;
            UsePlacement = true;
        }

        public String FlagQuery { get; private set; }

        public String GroupQuery { get; private set; }

        public String GroupElementQuery { get; private set; }

        public String FieldQuery { get; private set; }

        public bool UsePlacement { get; private set; }
        
        public bool ContainsElementType { get; private set; }
    }
}
