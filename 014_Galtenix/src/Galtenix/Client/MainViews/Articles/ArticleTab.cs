using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;

using Languages;

using Resources;

namespace Galtenix.Client.MainViews.Articles
{
    /// <summary>
    /// Main article tab, registered as TabType.Article (the tab the focus rules name for articles)
    /// and placed first by the toolbar configuration.
    /// </summary>
    internal class ArticleTab : ToolbarTabViewModel
    {
        #region Fields
        private readonly IUser currentUser;
        private readonly IItemCache itemsCache;
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        #endregion

        #region Constructors        
        public ArticleTab(Mediator scope, IUser currentUser, IItemCache itemsCache, ICommandFactory cmdFactory)
            : base(TabType.Article, TabFocusBehavior.None)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            this.itemsCache = itemsCache;
            Header = Language.GetLang("LANG_ARTICLE");
        }
        #endregion

        #region Functions
        /// <summary>
        /// An empty rule list leaves the tab always visible.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
        #endregion
    }
}
