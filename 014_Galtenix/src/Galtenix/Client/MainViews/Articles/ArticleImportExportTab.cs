/*
 * Builds the article perspective's import/export toolbar tab. It has one group of six Excel import
 * buttons, followed by the reports group built by the rooms import/export tab, so both
 * perspectives show the same reports. Every button shares the tab's mediator scope and gets its
 * command from the injected command factory. The two overrides hand the groups and an empty rule
 * list to the ToolbarTabViewModel base.
 */
using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Articles.Reports;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Products.Commands;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Articles
{
    internal class ArticleImportExportTab : ToolbarTabViewModel
    {
        #region Fields
        private readonly IMenuItemProvider reportMenuItemProvider;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;
        private readonly Mediator scope;
        #endregion

        #region Constructors
        /// <summary>
        /// This tab passes MatchModuleAndSet as its focus behavior, like the BIM tab, whereas the
        /// article and occurrence tabs pass None. The article-specific report provider is stored as
        /// the plain IMenuItemProvider that the shared reports group takes.
        /// </summary>
        public ArticleImportExportTab(Mediator scope, IArticleReportMenuItemProvider reportMenuItemProvider, ICommandFactory cmdFactory, IPerspectiveModule module)
            : base(TabType.ImportExport, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }
        #endregion

        #region Functions
        /// <summary>
        /// The Excel imports of items, products and occurrences, then the PDF reports.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Only the first import button uses a large icon. Each button pairs an entity icon
            // with the import overlay, and the group is built from the button array and the value
            // 2.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ArticleImportCommand>(), "ArticleIcon", "ImportIcon")
                    {
                        UseLargeIcon = true
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ArticleUpdateCommand>(), "ArticleIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ArticleImportProductsCommand>(), "ProductIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportProductCommand>(), "ProductIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportOccurrenceCommand>(), "OccurrenceIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportOccurrenceByClassificationCommand>(), "ClassificationIcon", "ImportIcon")
                }, 2)
                {
                    Header = Language.GetLang("LANG_IMPORT"),
                    IconName = "ReportsAndExportsIconBw"
                },
                Rooms.RoomsImportExportTab.CreateReportsGroup(scope, reportMenuItemProvider)
            };
        }

        /// <summary>
        /// An empty list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
        #endregion
    }
}
