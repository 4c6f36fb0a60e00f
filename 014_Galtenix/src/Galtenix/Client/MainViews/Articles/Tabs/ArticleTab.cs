/*
 * Toolbar tab for articles with fixed focus; the constructor stores the scope, current user and
 * command factory and sets the localized header, and no visibility rules are built.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Wcf;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;

namespace Galtenix.Client.MainViews.Articles.Tabs
{
    internal class ArticleTab : ToolbarTabViewModel
    {
        private readonly IUser currentUser;
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;

        public ArticleTab(Mediator scope, IUser currentUser,
            ICommandFactory cmdFactory)
            : base(TabType.Articles, TabFocusBehavior.Fixed)
        {
            this.scope = scope;
            this.currentUser = currentUser;
            this.cmdFactory = cmdFactory;

            // Resolved once here from the article language key.
            Header = Language.GetLang("LANG_ARTICLE");
        }

        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            // A new empty list on each call; no rules are added.
            return new List<IVisibilityRule>();
        }
    }
}
