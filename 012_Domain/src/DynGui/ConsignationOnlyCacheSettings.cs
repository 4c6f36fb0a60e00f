/*
 * Supplies purchase-side queries limited to flags whose placement starts with 'consignation',
 * matched case-insensitively by ILIKE; groups, elements and fields are filtered by joining their
 * flag on flag_no. Every flag gets the constant TRUE as enable instead of a per-flag access check.
 * UsePlacement true makes BuildFlags copy placement onto each flag, and ContainsElementType false
 * makes BuildGroupElements use the constructor without an element type.
 */
namespace Domain.DynGui
{
    public class ConsignationOnlyCacheSettings : IDynCacheSettings
    {
        public ConsignationOnlyCacheSettings()
        {
            FlagQuery = @"SELECT *, TRUE AS enable FROM purchase_flag WHERE placement ILIKE 'consignation%' ORDER BY flag_no";

            GroupQuery = @"SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no";

            GroupElementQuery = @"SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";

            FieldQuery = @"SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM purchase_field JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no, field_no";

            ContainsElementType = false;

            UsePlacement = true;
        }

        public string FlagQuery { get; private set; }
        public string GroupQuery { get; private set; }
        public string GroupElementQuery { get; private set; }
        public string FieldQuery { get; private set; }
        public bool UsePlacement { get; private set; }
        public bool ContainsElementType { get; private set; }
    }
}
