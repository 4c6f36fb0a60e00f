/*
 * Configures a dynamic-GUI cache manager over the article flag, group, group element and field
 * tables with no filter on element type, so every row of each table is loaded. Both constructors
 * route through Init, which fills the four query strings and the settings the DynamicCacheManager
 * base reads. Invalidation is handed to AppData's article window cache.
 */
namespace Torvoza.Galtenix.Classes
{
    public class ArticleCacheManager : DynamicCacheManager
    {
        public ArticleCacheManager()
        {
            Init(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"));
        }

        public ArticleCacheManager(string cName)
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
            // The enable column is worked out per flag inside the database by
            // can_access_this_article_flag, not in this class.
            cQueryFlag             = "SELECT *, can_access_this_article_flag(flag_no) AS enable FROM article_flag ORDER BY flag_no";
            cQueryGroup            = "SELECT * FROM article_group ORDER BY flag_no, group_no";
            cQueryGroupElement     = "SELECT * FROM article_group_element ORDER BY flag_no, group_no, group_element_no";
            // Each query sorts by the key columns of the levels above it (flag, then group, then
            // element, then field), so children arrive grouped under their parents.
            cQueryField            = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type FROM article_field ORDER BY flag_no, group_no, group_element_no, field_no";

            this.cName                 = cName;
            this.lDrawTab              = true;
            // All four relation names are the literal "NA" here, whereas the other article
            // managers set real table names.
            this.cFlagRel              = "NA";
            this.cGroupRel             = "NA";
            this.cGroupElementRel      = "NA";
            this.cFieldRel             = "NA";
            // No data tables are registered as depending on this layout.
            this.aDataDependantTables  = new Vulcan.__Array(new Vulcan.__Usual[0]);

            this.lContainsElementType  = true;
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
