/*
 * Declares storage of ReportFavorite records for PDF reports. Per-user favorites are found through
 * an IUserIdentity, and a shared favorite is found by report id alone. AddOrUpdate,
 * AddOrUpdateShared and RemoveFavorite take the caller's permission and identity and return a
 * bool.
 */
namespace Domain.Services.Reports {
    using global::Domain;
    using global::System.Collections.Generic;

    public interface IPdfReportFavoriteService {
        IReadOnlyCollection<ReportFavorite> GetAvailablePdfFavorites(IUserIdentity userIdentity);
        IReadOnlyCollection<ReportFavorite> GetAllByReportId(int reportId, IUserIdentity userIdentity);
        bool AddOrUpdate(ReportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity);
        bool AddOrUpdateShared(ReportFavorite favorite, IUserPermission userPermission, IUserIdentity userIdentity);
        bool RemoveFavorite(ReportFavorite reportFavorite, IUserPermission userPermission, IUserIdentity userIdentity);
        ReportFavorite GetSharedByReportId(int reportId);
        ReportFavorite GetUserFavoriteByReportId(int reportId, IUserIdentity userIdentity);
    }
}
