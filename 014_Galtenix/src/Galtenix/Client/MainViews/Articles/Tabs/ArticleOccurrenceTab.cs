/*
 * Toolbar tab for article occurrences, created with a fixed focus behavior. The constructor keeps
 * the current user, command factory, the two CAD WCF clients and the menu item providers for
 * moving occurrences and swapping articles, then sets the localized header. Building rules yields
 * an empty list, so no visibility rules come from this class.
 */
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;

namespace Galtenix.Client.MainViews.Articles.Tabs
{
    internal class ArticleOccurrenceTab : ToolbarTabViewModel
    {
        private readonly IUser currentUser;
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider;
        private readonly SwapArticleMenuItemProvider swapArticleMenuItemProvider;
        private readonly IDbToArchiCadWcfClient wcfClientAC;
        private readonly IDbToRevitWcfClient wcfClientRevit;

        public ArticleOccurrenceTab(Mediator scope, IUser currentUser,
            ICommandFactory cmdFactory, IDbToArchiCadWcfClient wcfClientAC, IDbToRevitWcfClient wcfClientRevit,
            MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider, SwapArticleMenuItemProvider swapArticleMenuItemProvider)
            : base(TabType.Occurrences, TabFocusBehavior.Fixed)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;
            this.wcfClientAC = wcfClientAC;
            this.wcfClientRevit = wcfClientRevit;
            this.moveOccurrencesMenuItemProvider = moveOccurrencesMenuItemProvider;
            this.swapArticleMenuItemProvider = swapArticleMenuItemProvider;
            // The header is looked up once, at construction, from the occurrence language key.
            Header = Language.GetLang("LANG_OCCURRENCE");
        }

        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            // Returns a fresh empty list each time rather than a shared instance.
            return new List<IVisibilityRule>();
        }

    }
}
