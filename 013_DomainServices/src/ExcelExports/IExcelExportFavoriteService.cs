/*
 * Declares storage of ExcelExportFavorite records. Per-user favorites are resolved through an
 * IUserIdentity, while shared favorites are looked up by export id alone. Writes and removal take
 * both the caller's permission and identity and return a bool; reads return read-only collections
 * or a single favorite.
 */
namespace Domain.Services.ExcelExports {
    using global::Domain;
    using global::System.Collections.Generic;

    public interface IExcelExportFavoriteService {
        IReadOnlyCollection<ExcelExportFavorite> GetAvailableExcelFavorites(IUserIdentity userIdentity);
        ExcelExportFavorite GetUserFavoriteByExcelExportId(int excelExportId, IUserIdentity userIdentity);
        ExcelExportFavorite GetSharedByExcelExportId(int excelExportId);
        bool AddOrUpdate(ExcelExportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity);
        bool AddOrUpdateShared(ExcelExportFavorite newFavorite, IUserPermission userPermission, IUserIdentity userIdentity);
        bool RemoveExcelFavorite(ExcelExportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity);
        IReadOnlyCollection<ExcelExportFavorite> GetAllByExcelExportId(int excelExportId, IUserIdentity userIdentity);
    }
}
