/*
 * Supplies the unfiltered article queries that DynamicCacheBuilder runs: flags with a per-flag
 * enable value from can_access_this_article_flag, then groups, group elements and fields, each
 * sorted by the same leading key columns. ContainsElementType true makes the builder read
 * element_type for each element, and UsePlacement false means no flag placement is read.
 */
namespace Domain.DynGui
{
    public class ArticleCacheSettings : IDynCacheSettings
    {
        public ArticleCacheSettings()
        {
	        FlagQuery = @"SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag ORDER BY flag_no";

	        GroupQuery = @"SELECT * FROM article_group ORDER BY flag_no, group_no";

			GroupElementQuery = @"SELECT * FROM article_group_element ORDER BY flag_no, group_no, group_element_no";

            // BuildFields reads each of these columns by name, so removing one from the list
            // breaks its lookup there.
            FieldQuery = @"SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM article_field ORDER BY flag_no, group_no, group_element_no, field_no";

            ContainsElementType = true;

            UsePlacement = false;
        }

        public string FlagQuery { get; private set; }
        public string GroupQuery { get; private set; }
        public string GroupElementQuery { get; private set; }
        public string FieldQuery { get; private set; }
        public bool UsePlacement { get; private set; }
        public bool ContainsElementType { get; private set; }
    }
}
