/*
 * Configures a dynamic cache manager for article types, whose data-dependent tables depend on the
 * current user's rights. The only constructor needs a User and reads its TenderRights, so a null
 * user fails inside Init. The name always comes from LANG_ARTICLE, and the relations are the
 * article_* set. GetCache returns ArticleTypeWindowCache, and invalidation calls the article
 * window invalidation on BaseAppData.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Domain;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class ArticleTypeCacheManager : DynamicCacheManager
    {
        public ArticleTypeCacheManager(Torvoza.Galtenix.Classes.User currentUser)
        {
            Init(currentUser);
        }

        public override string ConfirmSavingCacheMessage { get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); } }
        public override Domain.DynGui.IDynCacheSettings Settings { get { return new Domain.DynGui.ArticleTypeCacheSettings(); } }
       
        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.ArticleTypeWindowCache;
        }
        public override void InvalidateCache(BaseAppData appData)
        {
            appData.InvalidateArticleWindowCache();
        }

        #region Private

        private void Init(Torvoza.Galtenix.Classes.User currentUser)
        {
            Name = Language.Language.GetLang("LANG_ARTICLE");
            DrawTab = true;
            FlagRelation = "article_flag";
            GroupRelation = "article_group";
            GroupElementRelation = "article_group_element";
            FieldRelation = "article_field";
            // Any PermissionLevel other than Enabled takes the else branch and gets the two-table
            // list.
            if (currentUser.TenderRights == PermissionLevel.Enabled) // offered and tender data only with tender rights
            {
                // With Enabled rights the list holds four tables, for example adding
                // offered_article_data and tender_article_data to the two base tables.
                DataDependantTables = new [] { "article_data", "existing_article_data", "offered_article_data", "tender_article_data" };
            }
            else
            {
                DataDependantTables = new[] { "article_data", "existing_article_data" };
            }
            ContainsElementType = true;
            // This is built after the relations are set, because it takes their current values.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }
        #endregion
    }
}
