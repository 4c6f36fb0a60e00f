/*
 * Supplies the queries DynamicCacheBuilder uses for the instance side of articles. A flag or group
 * is kept if its flag has any element of type 'I' or has no element of type 'T', while group
 * elements and fields are kept only for 'I' elements. So a flag with only 'T' elements drops out,
 * and a flag with no elements at all stays but has no elements under it. The group filter repeats
 * the flag filter on flag_no, so every returned group finds its flag in the builder's First
 * lookup.
 */
namespace Domain.DynGui
{
	public class ArticleInstanceCacheSettings : IDynCacheSettings
	{
		public ArticleInstanceCacheSettings()
		{
            //Check for elements type 'I' (Instance) in flag
            FlagQuery = @"SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = f.flag_no) ORDER BY flag_no";

            //Check for elements with type 'I' (Instance) in group
            GroupQuery = @"SELECT * FROM article_group g WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = g.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = g.flag_no) ORDER BY flag_no, group_no";

			//Filter query of elements with element_type = 'I' (Instance)
			GroupElementQuery = @"SELECT * FROM article_group_element WHERE element_type='I' ORDER BY flag_no, group_no, group_element_no";

            //Filter query of fields with element_type = 'I' (Instance)
            FieldQuery = @"SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type FROM article_field f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no AND age.group_no = f.group_no AND age.group_element_no = f.group_element_no) ORDER BY flag_no, group_no, group_element_no, field_no";

            // Every element row here is 'I', so with ContainsElementType on, BuildGroupElements
            // makes each one InstanceOnly.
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
