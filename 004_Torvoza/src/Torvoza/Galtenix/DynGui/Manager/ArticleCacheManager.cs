/*
 * Configures a dynamic cache manager for the article window. Both constructors go through Init,
 * which sets the tab name, sets every relation name to the literal "NA", leaves
 * DataDependantTables empty and builds the enable/disable manager from those relations. GetCache
 * and InvalidateCache pass through to the article window cache held by the given BaseAppData.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.Manager
{
    public class ArticleCacheManager : DynamicCacheManager
    {
        public ArticleCacheManager()
        {
            Init(Language.Language.GetLang("LANG_ARTICLE"));
        }
        public ArticleCacheManager(string name)
        {
            Init(name);
        }

        public override string ConfirmSavingCacheMessage { get { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); } }
        /// <summary>
        /// Each read builds a new ArticleCacheSettings, so callers do not share one settings
        /// object.
        /// </summary>
        public override Domain.DynGui.IDynCacheSettings Settings { get { return new Domain.DynGui.ArticleCacheSettings(); } }
       
        public override Domain.DynGui.WindowCache GetCache(BaseAppData appData)
        {
            return appData.ArticleWindowCache;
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
            FlagRelation = "NA";
            GroupRelation = "NA";
            GroupElementRelation = "NA";
            FieldRelation = "NA";
            DataDependantTables = new string[] { };
            ContainsElementType = true;
            // This must run after the three relation assignments, because their values are passed
            // in. Moving it earlier would hand the manager whatever values the relations held
            // before.
            EnableDisableManager = new Domain.DynGui.EnableDisableManager(GroupRelation, GroupElementRelation, FieldRelation);
        }

        
        #endregion
    }
}
