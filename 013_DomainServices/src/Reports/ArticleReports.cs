/*
 * Finds which cached reports a user may see, and which filters each report flag number carries.
 * One static map keyed by flag number does both jobs. Its keys limit which reports GetReports
 * returns. Its values are handed back by GetReportFilters. The user's equipment read right and
 * admin status further narrow the report list.
 */
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Reports
{
    public class ArticleReports : IArticleReports
    {
        /// <summary>
        /// Keys are compared ordinally, so a flag number must match exactly. Every listed flag
        /// except "21" turns both filters on. "21" is listed only so that its reports pass
        /// GetReports, and it gets both flags false.
        /// </summary>
        private static readonly Dictionary<string, ArticleReportFilters> FlagFiltersMap
            = new Dictionary<string, ArticleReportFilters>(StringComparer.Ordinal)
        {
            { "20", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "21", new ArticleReportFilters() },
            { "23", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "24", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "26", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "28", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "37", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } },
            { "100", new ArticleReportFilters { HasArticleFilter = true, HasArticleLevelFilter = true } }
        };

        private readonly IItemCache itemCache;

        public ArticleReports(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IList<Report> GetReports(string username, IUserPermission userPermission)
        {
            var flagNumbers = FlagFiltersMap.Keys;
            // "equipment" is the only module allowed. Without equipment read permission the list
            // is empty, no report can match, and the result is empty.
            IEnumerable<string> modules = userPermission.EquipmentRights.HasReadPermission()
                ? new List<string> { "equipment" }
                : Enumerable.Empty<string>();

            // Admins see every report that has a listed flag and module. Other users see only
            // shared reports or ones whose CreatedBy matches the username through OrdinalEquals.
            // Results are sorted by Name.
            return itemCache.Items<Report>()
                .Where(report =>
                    flagNumbers.Contains(report.FlagNumber)
                    && modules.Contains(report.Module)
                    && (userPermission.IsAdmin || report.Shared || report.CreatedBy.OrdinalEquals(username))
                ).OrderBy(report => report.Name).ToList();
        }

        /// <summary>
        /// A flag in the map returns the instance stored in the map itself. Any other flag, such as
        /// "99", gets a new instance with both flags false.
        /// </summary>
        public ArticleReportFilters GetReportFilters(string reportFlagNo)
        {
            if (FlagFiltersMap.ContainsKey(reportFlagNo))
            {
                return FlagFiltersMap[reportFlagNo];
            }

            return new ArticleReportFilters();
        }
    }
}
