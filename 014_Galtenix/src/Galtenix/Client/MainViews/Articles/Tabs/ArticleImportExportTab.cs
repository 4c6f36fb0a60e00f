/*
 * Toolbar tab for importing and exporting articles, registered as a report tab that takes focus
 * when its menu is empty. The constructor stores its collaborators and sets the localized header;
 * it adds no visibility rules.
 */
using Desktop.Common;
using System.Collections.Generic;
using Desktop.Articles.Reports;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;

namespace Galtenix.Client.MainViews.Articles.Tabs
{
    internal class ArticleImportExportTab : ToolbarTabViewModel
    {
        private readonly IMenuItemProvider reportMenuItemProvider;
        private readonly ICommandFactory cmdFactory;

        private readonly IPerspectiveModule module;
        private readonly Mediator scope;

        /// <summary>
        /// The article report provider is stored under the more general IMenuItemProvider type.
        /// </summary>
        public ArticleImportExportTab(Mediator scope, IArticleReportMenuItemProvider reportMenuItemProvider,
            ICommandFactory cmdFactory, IPerspectiveModule module)
            : base(TabType.Report, TabFocusBehavior.FocusIfMenuIsEmpty)
        {
            this.scope = scope;
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }

        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            // A new, empty list on each call, so this tab contributes no visibility rules of its
            // own.
            return new List<IVisibilityRule>();
        }
    }
}
