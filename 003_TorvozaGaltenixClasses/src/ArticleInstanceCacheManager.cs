/*
 * Builds the article cache manager for element type 'I'. Group elements are limited to type 'I',
 * and flags, groups and fields are filtered by looking them up in article_group_element. Init,
 * shared by both constructors, sets the queries, the real table names for the four relations and
 * the single data-dependent table. Invalidation clears AppData's article window cache.
 */
namespace Torvoza.Galtenix.Classes
{
    public class ArticleInstanceCacheManager : DynamicCacheManager
    {
        public ArticleInstanceCacheManager()
        {
            Init(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"));
        }

        public ArticleInstanceCacheManager(string cName)
        {
            Init(cName);
        }

        public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a)
        {
            string c;
            c = Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE");
            return c;
        }

        private void Init(string cName)
        {
            // A flag is kept if it has at least one 'I' element or has no 'T' element at all. For
            // example, a flag with only 'T' elements is dropped, while a flag with no elements is
            // kept.
            cQueryFlag             = "SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = f.flag_no) ORDER BY flag_no";
            // This applies the flag rule through the group's flag_no, so a group appears whenever
            // its flag qualifies, whatever elements the group itself holds.
            cQueryGroup            = "SELECT * FROM article_group g WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = g.flag_no) OR NOT EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='T' AND age.flag_no = g.flag_no) ORDER BY flag_no, group_no";
            cQueryGroupElement     = "SELECT * FROM article_group_element WHERE element_type='I' ORDER BY flag_no, group_no, group_element_no";
            // Fields must match an 'I' element exactly on flag, group and element number. A field
            // under a kept flag whose own element is 'T' is therefore left out.
            cQueryField            = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM article_field f WHERE EXISTS (SELECT * FROM article_group_element age WHERE age.element_type='I' AND age.flag_no = f.flag_no AND age.group_no = f.group_no AND age.group_element_no = f.group_element_no) ORDER BY flag_no, group_no, group_element_no, field_no";

            this.cName                  = cName;
            this.lDrawTab               = true;
            this.cFlagRel               = "article_flag";
            this.cGroupRel              = "article_group";
            this.cGroupElementRel       = "article_group_element";
            this.cFieldRel              = "article_field";
            // article_room_quantity_data is the one table registered as depending on this layout.
            this.aDataDependantTables   = new Vulcan.__Array(new Vulcan.__Usual[] { "article_room_quantity_data" });
            this.lContainsElementType   = true;
        }

        public override void InvalidateCache(AppData oAppData)
        {
            oAppData.InvalidateArticleWindowCache();
        }

        public override WindowCache GetCache(AppData oAppData)
        {
            WindowCache oCache;
            oCache = null;
            return oCache;
        }
    }
}
