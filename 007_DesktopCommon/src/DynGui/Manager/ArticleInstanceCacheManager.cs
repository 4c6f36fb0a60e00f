/*
 * Sets up the dynamic-GUI cache manager for article occurrences. The constructor passes the
 * message box service to the base class and then sets the localized name, the article relation
 * tables and one data-dependant table. Cache lookup uses the occurrence window cache. Invalidation
 * uses the same article call that the other article managers use.
 */
using Domain.DynGui;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Common.DynGui.Manager
{
    public class ArticleInstanceCacheManager : DynamicCacheManager
    {
        public ArticleInstanceCacheManager(
            IMessageBoxService messageBoxService)
            : base(messageBoxService)
        {
            Init(Language.GetLang("LANG_ARTICLE_OCCURRENCE"));
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); }
        }

        public override IDynCacheSettings Settings
        {
            get
            {
                return new ArticleInstanceCacheSettings();
            }
        }

        public override WindowCache GetCache(IWindowCacheProvider appData)
        {
            return appData.ArticleInstanceWindowCache;
        }

        public override void InvalidateCache(IWindowCacheManager appData)
        {
            // This call is the same one ArticleCacheManager and ArticleTypeCacheManager make, so
            // invalidating any of them goes through one shared article invalidation.
            appData.InvalidateArticleWindowCache();
        }

        #region Inicializace globální instance

        /// <summary>
        /// Inicializuje globální instanci cache dynamického guí
        /// </summary>
        /// <param name="name"></param>
        private void Init(string name)
        {
            Name = name;
            DrawTab = true;
            FlagRelation = "article_flag";
            GroupRelation = "article_group";
            GroupElementRelation = "article_group_element";
            FieldRelation = "article_field";

            // Only the occurrence data table depends on these settings, so the list is one item
            // long.
            DataDependantTables = new string[] { "occurrence_data" };
            ContainsElementType = true;
            // The relation fields are assigned above this point, so the manager receives the
            // article table names rather than null.
            EnableDisableManager = new EnableDisableManager(
                GroupRelation, GroupElementRelation, FieldRelation);
        }
        #endregion
    }
}
