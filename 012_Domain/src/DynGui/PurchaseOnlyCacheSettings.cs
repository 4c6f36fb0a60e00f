/*
 * Supplies the SQL for a dynamic GUI cache over the purchase_ tables. It leaves out every flag
 * whose placement begins with consignation, in any letter case, since ILIKE ignores case. Flags
 * get a constant true enable column; placements are used and element types are not.
 */
using System;

namespace Domain.DynGui
{
    public class PurchaseOnlyCacheSettings : IDynCacheSettings
    {
        public PurchaseOnlyCacheSettings()
        {
            FlagQuery = "SELECT *, TRUE AS enable FROM purchase_flag WHERE placement NOT ILIKE 'consignation%' ORDER BY flag_no";
            // Groups, elements and fields join purchase_flag on flag_no to apply the same
            // placement filter, so the children of a left-out flag are dropped with it.
            GroupQuery = "SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no";
            GroupElementQuery = "SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";
            FieldQuery = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM purchase_field JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no, field_no";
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
