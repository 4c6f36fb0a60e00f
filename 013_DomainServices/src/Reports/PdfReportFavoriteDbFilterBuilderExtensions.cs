/*
 * Builds database filters for ReportFavorite rows. A row with a null or empty UserName counts as
 * shared with everyone. ByUser and ByReportId are the shared building blocks. The public methods
 * combine them to select a user's own favorites plus shared ones, only the user's own, or only
 * shared ones. Each can be scoped to one report id.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain.Services.Reports
{
    public static class PdfReportFavoriteDbFilterBuilderExtensions
    {
        public static DbFilter ToAllByUserDbFilter(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, IUserIdentity userIdentity)
        {
            return ByUser(dbFilterBuilder, userIdentity).GetFilter();
        }

        public static DbFilter ToAllByUserAndReportIdDbFilter(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, int reportId, IUserIdentity userIdentity)
        {
            // The user condition is built as its own DbFilter and joined with And, so its three OR
            // alternatives act as one condition alongside the report id.
            return ByReportId(dbFilterBuilder, reportId).GetFilter().And(BuildAllByUserFilter(userIdentity));
        }

        /// <summary>
        /// Exact user match only. Shared favorites with an empty or null UserName are not included.
        /// </summary>
        public static DbFilter ToUserFavoriteByReportIdDbFilter(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, int reportId, IUserIdentity userIdentity)
        {
            return ByReportId(dbFilterBuilder, reportId)
                .And(pdfReport => pdfReport.UserName).IsEqualTo(userIdentity.UserName)
                .GetFilter();
        }

        public static DbFilter ToSharedByReportIdDbFilter(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, int reportId)
        {
            // Keeps only shared favorites for the report: UserName null or empty.
            return ByReportId(dbFilterBuilder, reportId).GetFilter()
                .And
                (
                    DbFilter.For<ReportFavorite>(f => f
                        .Where(pdfFavorite => pdfFavorite.UserName).IsNull()
                        .Or(pdfFavorite => pdfFavorite.UserName).IsEqualTo(string.Empty))
                );
        }

        private static DbFilterBuilder<ReportFavorite> ByReportId(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, int reportId)
        {
            return dbFilterBuilder.Where(pdfReport => pdfReport.ReportId).IsEqualTo(reportId);
        }

        /// <summary>
        /// Matches the user's own name, null, or empty string, which gives the user's favorites
        /// together with the shared ones.
        /// </summary>
        private static DbFilterBuilder<ReportFavorite> ByUser(this DbFilterBuilder<ReportFavorite> dbFilterBuilder, IUserIdentity userIdentity)
        {
            return dbFilterBuilder
                .Where(favorite => favorite.UserName).IsEqualTo(userIdentity.UserName)
                .Or(favorite => favorite.UserName).IsNull()
                .Or(favorite => favorite.UserName).IsEqualTo(string.Empty);
        }

        private static DbFilter BuildAllByUserFilter(IUserIdentity userIdentity)
        {
            return DbFilter.For<ReportFavorite>(f => ByUser(f, userIdentity));
        }
    }
}
