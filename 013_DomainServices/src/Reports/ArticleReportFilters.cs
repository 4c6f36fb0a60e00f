/*
 * Two flags saying whether an article report uses article or level filters.
 */
namespace Domain.Services.Reports
{
    public class ArticleReportFilters
    {
        public bool HasArticleFilter { get; set; }

        public bool HasArticleLevelFilter { get; set; }
    }
}
