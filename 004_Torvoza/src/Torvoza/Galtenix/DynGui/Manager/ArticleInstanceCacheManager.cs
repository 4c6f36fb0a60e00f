/*
 * Configures a dynamic cache manager for article instances, in the same way as the plain article
 * manager but with real relation names. Init sets the article_* flag, group, group element and
 * field relations and the single dependent table occurrence_data. It then builds the
 * enable/disable manager from those relations. GetCache reads ArticleInstanceWindowCache from
 * BaseAppData, while InvalidateCache calls the article window invalidation.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class ArticleInstanceCacheManager : DynamicCacheManager
    {
        public ArticleInstanceCacheManager()
        {
            Init(Language.Language.GetLang("LANG_ARTICLE"));
        }
        public ArticleInstanceCacheManager(string name)
        {
            Init(name);
        }

        public override string ConfirmSavingCacheMessage { get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); } }
        public override Domain.DynGui.IDynCacheSettings Settings { get { return new Domain.DynGui.ArticleInstanceCacheSettings(); } }
       
        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.ArticleInstanceWindowCache;
        }
        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateArticleWindowCache();
        }

        #region Private

        private void Init(string name)
        {
            Name = name;
            DrawTab = true;
            FlagRelation = "article_flag";
            GroupRelation = "article_group";
            GroupElementRelation = "article_group_element";
            FieldRelation = "article_field";
            // occurrence_data is the only table listed as data-dependent for this manager.
            DataDependantTables = new string[] { "occurrence_data" };
            ContainsElementType = true;
            // This comes last so that it receives the relation names assigned just above.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        
        #endregion
    }
}
