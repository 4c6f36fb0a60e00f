/*
 * Builds the PDF and Excel favourite services on a DomainServiceKernel database seeded with two
 * reports and one export. Favourites are then read back through a ReportRepository made for each
 * user. One read-only user saves a private PDF favourite and an Excel favourite, and an
 * administrator saves a shared PDF favourite. The assertions compare what that user and a second
 * read-only user each see.
 */
using System.Linq;
using System.Security;
using Desktop.Reports.ReportViewModels;
using Domain;
using Domain.Services.ExcelExports;
using Domain.Services.Reports;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Classes;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class ReportFavoriteTests
    {
        // Favourites of the report perspective. A user's own favourite counts for that user
        // only; a shared one (an administrator's) for everyone; the favourites tree reads the
        // favourite reports by their ids; an Excel export favourite is told apart from a PDF one.
        [Fact]
        public void Favorites_are_the_users_own_or_shared_and_lead_to_their_reports()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("INSERT INTO report (report_id, name, parent, built_in, shared) VALUES (1, 'Room list', 0, false, false), (2, 'Item list', 0, false, false);" +
                           "INSERT INTO excel_export (id, name, excel_export_level) VALUES (5, 'Rooms', 0);");
                var pdfFavorites = new PdfReportFavoriteService(kernel.Get<IDbItemBuilderFactory>(), kernel.Get<IDbItemPersister<ReportFavorite>>());
                var excelFavorites = new ExcelExportFavoriteService(kernel.Get<IDbItemBuilderFactory>(), kernel.Get<IDbItemPersister<ExcelExportFavorite>>());
                var anna = NewUser("anna", PermissionLevel.Read);
                var admin = NewUser("admin", PermissionLevel.Write);
                var bob = NewUser("bob", PermissionLevel.Read);
                // A local function, so that each user gets a repository answering for that user.
                IReportRepository Repository(User user) => new ReportRepository(kernel.Get<IDbItemBuilderFactory>(), pdfFavorites, excelFavorites, user);

                // AddOrUpdate takes the favourite and two users, and the test passes the same user
                // for both.
                Assert.True(pdfFavorites.AddOrUpdate(new ReportFavorite { ReportId = 1 }, anna, anna));
                // A favourite saved with AddOrUpdateShared shows for other users as shared, not as
                // their own.
                Assert.True(pdfFavorites.AddOrUpdateShared(new ReportFavorite { ReportId = 2 }, admin, admin));
                Assert.True(excelFavorites.AddOrUpdate(new ExcelExportFavorite { ExportId = 5 }, anna, anna));

                var annas = Repository(anna);
                var bobs = Repository(bob);
                Assert.True(annas.IsFavorite<ReportFavorite>(1));
                Assert.False(bobs.IsFavorite<ReportFavorite>(1));
                Assert.True(bobs.IsSharedFavorite<ReportFavorite>(2));
                Assert.False(bobs.IsFavorite<ReportFavorite>(2));
                Assert.Equal("anna", annas.GetFavorite<ReportFavorite>(1).UserName);

                // The available PDF favourites are the user's own plus the shared ones: 1 and 2
                // for the first user, only 2 for the second.
                var favoriteIds = annas.GetAvailablePdfFavorites().Select(f => f.ReportId).OrderBy(i => i).ToList();
                Assert.Equal(new[] { 1, 2 }, favoriteIds);
                // Names are sorted before comparing, since the repository's order is not asserted.
                Assert.Equal(new[] { "Item list", "Room list" }, annas.GetPdfReportsByIds(favoriteIds).Select(r => r.Name).OrderBy(n => n));
                Assert.Equal(new[] { 2 }, bobs.GetAvailablePdfFavorites().Select(f => f.ReportId));

                // the export favourite is an Excel one, not a PDF one for report 5
                Assert.True(annas.IsFavorite<ExcelExportFavorite>(5));
                Assert.False(annas.IsFavorite<ReportFavorite>(5));
                Assert.Equal("Rooms", annas.GetExcelExport(annas.GetAvailableExcelFavorites().Single().ExportId).Name);
                // An empty id sequence gives an empty result.
                Assert.Empty(annas.GetPdfReportsByIds(Enumerable.Empty<int>()));
            }
        }

        /// <summary>
        /// Only the name and the rights level vary between users; the remaining constructor
        /// arguments are fixed.
        /// </summary>
        private static User NewUser(string name, PermissionLevel adminRights) =>
            new User(name, (int)adminRights, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new SecureString(), null, null);
    }
}
