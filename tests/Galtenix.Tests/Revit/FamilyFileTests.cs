/*
 * Seeds items and their files in the database of a DomainServiceKernel, then checks
 * DbFamilyFileManager on top of ArticleFileService. Items are saved first so their ids exist.
 * Files and item-to-file links are then inserted by SQL, and the property mappers are registered
 * before the file service is built. HasFamilyFile answers per item, while HasFile answers by
 * document name.
 */
using Domain;
using Domain.Services;
using Domain.Services.Files;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Revit.FamilyManagment;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Items and families: the Revit family of an item is its .rfa/.rvt item document, which the
    // family library downloads and replaces; the shared material library is the one item document of
    // its name.
    public sealed class FamilyFileTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose() => services.Dispose();

        /// <summary>
        /// Returns the same item after saving so that its Id can be used in the mapping insert.
        /// </summary>
        private Article Save(Article item)
        {
            Assert.True(services.Get<IDbItemPersister<Article>>().Save(item));
            return item;
        }

        [Fact]
        public void An_items_family_file_is_its_revit_document_and_the_library_is_found_by_name()
        {
            var chair = Save(new Article { Name = "Chair" });
            var desk = Save(new Article { Name = "Desk" });
            var paint = Save(new Article { Name = "Paint" });
            services.Run("INSERT INTO article_file (fileid, document_name, document_type, compressed_size) VALUES " +
                         "(1, 'Chair.rfa', 'rfa', 10), (2, 'Desk.pdf', 'pdf', 20), (3, 'MaterialLibrary.rvt', 'rvt', 30)");
            services.Run($"INSERT INTO article_file_map (fileid, article_id) VALUES (1, {chair.Id}), (2, {desk.Id}), (3, {paint.Id})");
            var mappers = services.Get<IItemPropertyMapperFactory>();
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(mappers);
            var files = new ArticleFileService(services.Get<IDbItemBuilder<ArticleFile>>(), mappers);
            // Only the file service is supplied; both checks below run with the other two
            // arguments null.
            var manager = new DbFamilyFileManager(files, null, null);

            Assert.True(manager.HasFamilyFile(chair));
            // Desk has only a .pdf document, so it has no family file.
            Assert.False(manager.HasFamilyFile(desk));

            // The .rvt document is mapped to Paint, yet it is found by its name alone.
            Assert.Equal(FileStatus.Exists, manager.HasFile("MaterialLibrary.rvt"));
            Assert.Equal(FileStatus.Missing, manager.HasFile("Other.rvt"));
        }
    }
}
