using Desktop.Common.Files;
using Domain;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// 007's file persister, as the link-files commands save a file through it (no content to
    /// upload), on the domain schema.
    /// </summary>
    [Collection(ConfigureCollection.Name)]
    public sealed class FilePersisterServiceTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose() => services.Dispose();

        // Each file table numbers its own rows, so an article document moved to the occurrence
        // documents can meet an id that table already holds; the failed move keeps the document.
        [Fact]
        public void A_move_to_another_file_table_that_fails_keeps_the_file_where_it_was()
        {
            var previous = global::Infrastructure.DI.Container.Instance;
            try
            {
                global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(services.Kernel));
                var file = services.Save(new ArticleFile { Name = "plan.pdf", Type = "pdf", Size = 10, Revision = 1 });
                services.Run($"INSERT INTO occurrence_file (fileid, document_name) VALUES ({file.Id}, 'other.pdf')");
                var fileData = new FileData(file);
                fileData.Occurrences.Add(new Occurrence());
                var persister = new FilePersisterService(file, fileData, services.Get<IDbItemBuilderFactory>(), null, services.Get<ISqlExecuter>());

                Assert.Throws<global::Infrastructure.GaltenixException>(() => persister.SaveFileToStorage(null));

                Assert.Equal("plan.pdf", services.Scalar($"SELECT document_name FROM article_file WHERE fileid = {file.Id}"));
            }
            finally
            {
                global::Infrastructure.DI.Container.InitContainer(previous);
            }
        }
    }
}
