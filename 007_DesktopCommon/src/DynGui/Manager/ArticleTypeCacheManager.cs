/*
 * Sets up the dynamic-GUI cache manager for article types. The list of data-dependant tables
 * depends on the current user's tender permission. The constructor reads that permission once, so
 * a later change of rights does not reach an instance that already exists. Cache lookup uses the
 * type window cache. Invalidation uses the shared article invalidation call.
 */
using Domain;
using Domain.DynGui;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Common.DynGui.Manager
{
    public class ArticleTypeCacheManager : DynamicCacheManager
    {
        public ArticleTypeCacheManager(
            IUserPermission currentUser,
            IMessageBoxService messageBoxService)
            : base(messageBoxService)
        {
            // currentUser is dereferenced in Init, so passing null throws while the object is
            // being constructed.
            Init(currentUser);
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); }
        }

        public override IDynCacheSettings Settings
        {
            get { return new ArticleTypeCacheSettings(); }
        }

        public override WindowCache GetCache(IWindowCacheProvider appData)
        {
            return appData.ArticleTypeWindowCache;
        }

        public override void InvalidateCache(IWindowCacheManager appData)
        {
            appData.InvalidateArticleWindowCache();
        }

        #region Inicializace globální instance

        /// <summary>
        /// Inicializuje globální instanci cache dynamického guí
        /// </summary>
        /// <param name="currentUser"></param>
        private void Init(IUserPermission currentUser)
        {
            // The name is looked up here from the fixed article key and is not passed in, so it
            // matches ArticleCacheManager's name.
            Name = Language.GetLang("LANG_ARTICLE");
            DrawTab = true;
            FlagRelation = "article_flag";
            GroupRelation = "article_group";
            GroupElementRelation = "article_group_element";
            FieldRelation = "article_field";

            // The user needs exactly Write tender rights to get the four-table list with the
            // offered and tender article data. Any other level, including read, gets only
            // article_data and existing_article_data.
            if (currentUser.TenderRights == PermissionLevel.Write)
            {
                DataDependantTables = new string[] { "article_data", "existing_article_data", "offered_article_data", "tender_article_data" };
            }
            else
            {
                DataDependantTables = new string[] { "article_data", "existing_article_data" };
            }
            ContainsElementType = true;
            // The manager is created last so it picks up the article relation names set above.
            EnableDisableManager = new EnableDisableManager(
                GroupRelation, GroupElementRelation, FieldRelation);
        }
        #endregion
    }

}
