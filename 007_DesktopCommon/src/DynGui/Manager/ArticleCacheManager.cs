/*
 * Sets up the dynamic-GUI cache manager for articles. The constructor hands the message box
 * service to the base class, then fills the inherited properties with the localized name and the
 * relation settings. Window cache lookup and invalidation go to the article entries of the
 * application data object that is passed in. Each read of Settings builds a new settings object.
 */
using Domain.DynGui;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Common.DynGui.Manager
{
    public class ArticleCacheManager : DynamicCacheManager
    {
        public ArticleCacheManager(
            IMessageBoxService messageBoxService)
            : base(messageBoxService)
        {
            Init(Language.GetLang("LANG_ARTICLE"));
        }

        public override string ConfirmSavingCacheMessage
        {
            get { return Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_ARTICLE"); }
        }

        public override IDynCacheSettings Settings
        {
            get
            {
                return new ArticleCacheSettings();
            }
        }

        public override WindowCache GetCache(IWindowCacheProvider appData)
        {
            return appData.ArticleWindowCache;
        }

        public override void InvalidateCache(IWindowCacheManager appData)
        {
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
            // All four relation names are "NA" and the data-dependant table list is empty, unlike
            // the occurrence and type managers, which name real tables.
            FlagRelation = "NA";
            GroupRelation = "NA";
            GroupElementRelation = "NA";
            FieldRelation = "NA";

            DataDependantTables = new string[0];
            ContainsElementType = true;
            // This must run after the relation fields are set, because it is built from their
            // current values.
            EnableDisableManager = new EnableDisableManager(
                GroupRelation, GroupElementRelation, FieldRelation);
        }

		#endregion
	}
}
