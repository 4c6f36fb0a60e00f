/*
 * Runs the document classification service against a test database inside the shared Configure
 * collection. The constructor loads Ninject's factory module and binds a type discoverer over the
 * two domain assemblies, one item cache per kernel, and a user named postgres with every numeric
 * right set to 1. Each test then resolves IFileClassificationService, builds and saves a small
 * tree, and checks it through GetAll or raw SQL. Dispose releases the kernel after each test.
 */
using System.Linq;
using System.Security;
using Desktop.Common;
using Domain;
using Domain.Services;
using Domain.Services.Files;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;
using Infrastructure.ORM;
using Ninject;
using Ninject.Extensions.Factory;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Documents: the document classification tree, with the project's item cache as ProjectBase
    // makes it (process-wide, so these run apart from the other tests) and an administrator.
    [Collection(ConfigureCollection.Name)]
    public sealed class FileClassificationTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public FileClassificationTests()
        {
            // FuncModule lets Ninject satisfy Func<> and factory-interface dependencies that the
            // resolved services may take.
            services.Kernel.Load(new FuncModule());
            // The type discoverer over the domain's assemblies, as Configure binds it at start.
            var rule = new AssembliesConfigurationBuilder();
            // Only these two assemblies are scanned, so implementers defined elsewhere are not
            // found by the discoverer.
            rule.Include("Domain.dll", "Domain.Services.dll");
            var provider = new AssemblyProvider(new[] { new AppDomainAssemblyProvider() }, rule);
            services.Kernel.Bind<ITypeDiscoverer>().ToConstant(new TypeDiscoverer(new Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap));
            // InSingletonScope means every service resolved from this kernel shares one
            // ItemsCache.
            services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
            // There is no scope here, so each resolution builds a new User. That user reads its
            // data through a UserDataReader over the kernel's ISqlExecuter.
            services.Kernel.Bind<IUserPermission>().ToMethod(c => new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new SecureString(),
                new UserDataReader(c.Kernel.Get<ISqlExecuter>()), null));
        }

        public void Dispose() => services.Dispose();

        // New classifications go last among their siblings; moving swaps neighbours; a
        // classification with subclassifications can't be deleted, an empty one can.
        [Fact]
        public void The_classification_tree_keeps_its_order_and_deletes_only_leaves()
        {
            var service = services.Get<IFileClassificationService>();
            // CreateNew(null) makes a root. Passing a classification instead makes a child of it,
            // as with plans below.
            var drawings = service.CreateNew(null);
            drawings.Name = "Drawings";
            Assert.True(service.Save(drawings));
            var reports = service.CreateNew(null);
            reports.Name = "Reports";
            Assert.True(service.Save(reports));
            var plans = service.CreateNew(drawings);
            plans.Name = "Plans";
            Assert.True(service.Save(plans));

            // Reloaded from storage, the roots come back in creation order, and Drawings holds
            // Plans.
            var roots = service.GetAll().Where(c => c.Parent == null).ToList();
            Assert.Equal(new[] { "Drawings", "Reports" }, roots.Select(c => c.Name));
            Assert.Equal(new[] { "Plans" }, roots[0].Subclassifications.Select(c => c.Name));
            Assert.True(service.CanMoveDown(roots[0]));
            Assert.False(service.CanMoveUp(roots[0]));

            // The swap is only visible in GetAll after the result of MoveDown has been saved.
            Assert.True(service.Save(service.MoveDown(roots[0])));
            Assert.Equal(new[] { "Reports", "Drawings" }, service.GetAll().Where(c => c.Parent == null).Select(c => c.Name));

            // The tree is read again after the move so that Subclassifications reflect what is
            // stored.
            var tree = service.GetAll().ToList();
            var parent = tree.Single(c => c.Name == "Drawings");
            Assert.False(service.Delete(parent));
            Assert.True(service.Delete(parent.Subclassifications.Single()));
            // Drawings was refused and Plans deleted, so two of the three rows remain.
            Assert.Equal(2L, services.Scalar("SELECT count(*) FROM file_classification"));
        }

        // The document pickers count a classification's documents with those of every
        // subclassification below it.
        [Fact]
        public void A_classifications_document_count_includes_its_deeper_subclassifications()
        {
            var service = services.Get<IFileClassificationService>();
            var drawings = service.CreateNew(null);
            drawings.Name = "Drawings";
            Assert.True(service.Save(drawings));
            var plans = service.CreateNew(drawings);
            plans.Name = "Plans";
            Assert.True(service.Save(plans));
            var details = service.CreateNew(plans);
            details.Name = "Details";
            Assert.True(service.Save(details));
            // Links a document to the deepest level only. The count on Drawings can reach it only
            // through Plans and then Details.
            services.Run($"INSERT INTO file_classification_map (fileid, classification_id) VALUES (1, {details.Id})");
            var count = FileClassificationMapper.GetFileCountAttribute();

            var top = services.Get<IDbItemBuilder<FileClassification>>().WithAttributes(count).Get().Single(c => c.Id == drawings.Id);

            // Convert.ToInt32 accepts whatever numeric type the attribute value holds.
            Assert.Equal(1, System.Convert.ToInt32(top.GetValue(count)));
        }
    }
}
