/*
 * Builds the report menu for the articles module: it fetches the reports available to the current
 * user and turns them into menu entries, with separators between groups of reports that share a
 * parent. Each entry gets its own submenu of generation choices. GetMenuItems reads the current
 * article and article-level selections from the shared Mediator once and passes them to
 * CreateMenuItemsForReport for every report. Each submenu therefore reflects the selection at the
 * moment the menu was built. Every submenu entry carries the report id plus a query fragment,
 * which is handed to the report generator or to the option window.
 */
namespace Desktop.Articles.Reports
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using Desktop.Common.Reports;
    using Desktop.Common.Toolbar.Controls;

    using Domain;
    using Domain.Services.Reports;

    using Frontend.Infrastructure.Notification;

    using Infrastructure.Extensions;

    internal class ArticleReportMenuItemProvider : MenuItemProviderBase, IArticleReportMenuItemProvider
    {
        private readonly Mediator scope;
        private readonly IArticleReports reportRepository;
        private readonly IReportGenerator reportGenerator;
        private readonly IShowReportOptionWindow showOptionWindow;
        private readonly IUserIdentity userIdentity;
        private readonly IUserPermission userPermission;

        public ArticleReportMenuItemProvider(
            Mediator scope, 
            IArticleReports reportRepository, 
            IReportGenerator reportGenerator, 
            IShowReportOptionWindow showOptionWindow,
            IUserIdentity userIdentity,
            IUserPermission userPermission)
        {
            this.scope = scope;
            this.reportRepository = reportRepository;
            this.reportGenerator = reportGenerator;
            this.showOptionWindow = showOptionWindow;
            this.userIdentity = userIdentity;
            this.userPermission = userPermission;
        }

        /// <summary>
        /// Both are fixed to true, so an empty report list produces an empty menu rather than a
        /// hidden or disabled provider.
        /// </summary>
        public override bool CanBeVisible { get { return true; } }
        public override bool IsEnabled { get { return true; } }

        protected override IList<object> GetMenuItems()
        {
            // The repository filters the reports by user name and permission. ToList materializes
            // the result once, so the Any check and the sort below work on the same list.
            var reports = this.reportRepository.GetReports(this.userIdentity.UserName, this.userPermission).ToList();

            if (!reports.Any())
            {
                return new List<object>();
            }

            var result = new List<object>();

            const string BuiltInReportIcon = "ExportPdfColor32";
            const string CustomReportIcon = "ExportPdfBlack32";

            // Reports without a FlagNumber are dropped because their filters are looked up by that
            // value. OrderByDescending on a bool puts built-in reports first. ThenBy groups
            // reports with the same ParentId next to each other, which the separator logic below
            // relies on.
            var sortedByBuildInAndParentId = reports
                .Where(report => !string.IsNullOrEmpty(report.FlagNumber))
                .OrderByDescending(report => report.BuiltIn)
                .ThenBy(report => report.ParentId);

            ReadOnlyCollection<ArticleLevel> selectedArticleLevels = this.scope.For<ArticleLevel>().Selection.Get();
            ReadOnlyCollection<Article> selectedArticles = this.scope.For<Article>().Selection.Get();

            // lastParentId stays null until the first report is added, so no separator comes
            // before the first entry. Example: ParentIds 1, 1, 2 give report, report, separator,
            // report.
            int? lastParentId = null; 
            foreach (var report in sortedByBuildInAndParentId)
            {
                if (lastParentId.HasValue && lastParentId != report.ParentId)
                {
                    result.Add(new SeparatorViewModel());
                }

                // The icon only tells built-in reports apart from custom ones. The submenu is
                // built eagerly here from the selections read above.
                result.Add(new ReportViewModel(
                                    report.Name,
                                    "export_and_report",
                                    report.BuiltIn ? BuiltInReportIcon : CustomReportIcon,
                                    this.CreateMenuItemsForReport(report, selectedArticleLevels, selectedArticles)));

                lastParentId = report.ParentId;
            }

            return result;
        }

        /// <summary>
        /// Builds one report's submenu. It contains an all-items entry, optional entries for the
        /// selected articles and the selected article levels, and a final option-window entry whose
        /// option string concatenates every fragment that was added.
        /// </summary>
        private IEnumerable<object> CreateMenuItemsForReport(
            Report report, 
            ReadOnlyCollection<ArticleLevel> articleLevels, 
            ReadOnlyCollection<Article> articles)
        {
            if (string.IsNullOrEmpty(report.FlagNumber))
            {
                return Enumerable.Empty<object>();
            }

            IList<object> result = new List<object>();

            var filters = this.reportRepository.GetReportFilters(report.FlagNumber);

            // With no filter definition the report gets a completely empty submenu, not even the
            // all-items entry.
            if (filters == null)
            {
                return new List<object>();
            }

            var optionBuilder = new StringBuilder();

            // An empty link string means the report is generated with no selection restriction.
            result.Add(new ReportGeneratorViewModel(report.Id, string.Empty, Languages.Language.GetLang("LANG_ALL_ITEMS"), this.reportGenerator));
            if (filters.HasArticleFilter && articles.Any())
            {
                // Article numbers are joined with ", ". For example, numbers A1 and B2 give the
                // link "&article-number=A1, B2". Aggregate without a seed throws on an empty
                // sequence, which the Any check above rules out.
                var articleIdsText =
                    articles.Select(article => article.Number)
                        .Aggregate((acc, next) => $"{acc}, {next}");

                var reportLink = $"&article-number={articleIdsText}";

                result.Add(
                    new ReportGeneratorViewModel(
                        report.Id,
                        reportLink,
                        Languages.Language.GetLang("LANG_ONLY_SELECTED_ITEMS"),
                        this.reportGenerator));
                // Also collected for the option window, so that window opens with the same
                // restriction as this entry.
                optionBuilder.Append(reportLink);
            }

            if (filters.HasArticleLevelFilter && articleLevels.Any())
            {
                // Ids are formatted with the invariant culture so the link text does not depend on
                // the user's locale. Aggregate is again guarded by the Any check.
                var articleLevelIdsText =
                    articleLevels.Select(articleLevel => articleLevel.Id.ToString(CultureInfo.InvariantCulture))
                        .Aggregate((acc, next) => $"{acc}, {next}");

                var reportLink = $"&article-level-id={articleLevelIdsText}";

                result.Add(
                    new ReportGeneratorViewModel(
                        report.Id,
                        reportLink,
                        Languages.Language.GetLang("LANG_ONLY_SELECTED_ITEM_GROUP"),
                        this.reportGenerator));
                // When both filters apply, the option string holds both fragments in order, e.g.
                // "&article-number=A1&article-level-id=5".
                optionBuilder.Append(reportLink);
            }

            // Added even when no filter fragment applied; the option window then receives an empty
            // option string.
            result.Add(new ShowOptionWindowViewModel(this.showOptionWindow, report.Id, optionBuilder.ToString()));

            return result;
        }
    }
}
