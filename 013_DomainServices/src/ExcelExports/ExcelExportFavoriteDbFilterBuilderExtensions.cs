/*
 * Builds ORM filters that select ExcelExportFavorite rows by export id and by owner. A favorite
 * counts as shared when its UserName is null or empty. The public methods combine the private
 * ByExcelExportId and ByUser steps with And. Each filter is scoped to one export and then to one
 * user's own rows, to the shared rows, or to the user's own rows plus the shared ones.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain.Services.ExcelExports
{
    public static class ExcelExportFavoriteDbFilterBuilderExtensions
    {
        /// <summary>
        /// Filters all ExcelExportFavorites for a given user.
        /// Contains the user specific ones as well as those that are shared between all users.
        /// </summary>
        public static DbFilter ToAllByUserDbFilter(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, IUserIdentity userIdentity)
        {
            return dbFilterBuilder.ByUser(userIdentity).GetFilter();
        }

        /// <summary>
        /// Filters all ExcelExportFavorites candidates of the given User for a given ExcelExportId.
        /// Contains the user specific ones as well as those that are shared between all users.
        /// </summary>
        public static DbFilter ToAllByUserAndExcelExportIdDbFilter(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, int excelExportId,
            IUserIdentity userIdentity)
        {
            // The user alternatives are built as a separate DbFilter and joined with And rather
            // than chained after the ExportId condition, so the three Or branches stay together as
            // one operand of the And.
            return dbFilterBuilder.ByExcelExportId(excelExportId).GetFilter().And(BuildAllByUserFilter(userIdentity));
        }

        /// <summary>
        /// Filters the user's own favorite ExcelExport by its id.
        /// </summary>
        public static DbFilter ToUserFavoriteByExcelExportIdDbFilter(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, int excelExportId,
            IUserIdentity userIdentity)
        {
            return dbFilterBuilder.ByExcelExportId(excelExportId).And(f => f.UserName).IsEqualTo(userIdentity.UserName).GetFilter();
        }

        /// <summary>
        /// Filters a shared ExcelExport by its id.
        /// </summary>
        public static DbFilter ToSharedByExcelExportIdDbFilter(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, int reportId)
        {
            // The reportId argument is compared against ExportId; shared rows are exactly those
            // whose UserName is null or empty, the same two cases ByUser accepts besides the
            // user's own name.
            return dbFilterBuilder.ByExcelExportId(reportId).GetFilter().And(DbFilter.For<ExcelExportFavorite>(f => f.Where(favorite => favorite.UserName).IsNull().Or(favorite => favorite.UserName).IsEqualTo(string.Empty)));
        }

        private static DbFilterBuilder<ExcelExportFavorite> ByExcelExportId(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, int excelExportId)
        {
            return dbFilterBuilder.Where(f => f.ExportId).IsEqualTo(excelExportId);
        }

        private static DbFilterBuilder<ExcelExportFavorite> ByUser(this DbFilterBuilder<ExcelExportFavorite> dbFilterBuilder, IUserIdentity userIdentity)
        {
            // Matches three cases: UserName equal to the current user's name, null, or empty; e.g.
            // for user "a", rows owned by "a" and shared rows pass, while rows owned by "b" do
            // not.
            return dbFilterBuilder
                .Where(favorite => favorite.UserName)
                .IsEqualTo(userIdentity.UserName)
                .Or(favorite => favorite.UserName)
                .IsNull()
                .Or(favorite => favorite.UserName)
                .IsEqualTo(string.Empty);
        }

        private static DbFilter BuildAllByUserFilter(IUserIdentity userIdentity)
        {
            return DbFilter.For<ExcelExportFavorite>(f => f.ByUser(userIdentity));
        }
    }
}
