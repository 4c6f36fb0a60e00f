/*
 * Builds a Ninject kernel from the client's modules on a test database and checks that the domain
 * services resolve and work. The static constructor registers the test mappers once for the type.
 * Each instance then loads the domain schema, found by walking up from the test binary's folder.
 * After that it builds the kernel and adds the bindings that the modules take from elsewhere. The
 * test saves rooms through the bound persisters, deletes one through the deletion service and
 * reads the table back.
 */
using System;
using System.IO;
using Desktop.Common.Configuration;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Configuration;
using Frontend.WPF.Configuration;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Integration.Components.Configuration;
using Integration.Ifc.Configuration;
using Ninject;
using Torvoza.Galtenix.Configuration;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// The client's container (014 ContainerCreator) loads DomainServicesNinjectModule beside the
    /// other modules; the desktop perspectives take their domain services from it.
    /// </summary>
    public sealed class DomainServicesModuleTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own database, which Dispose releases.
        /// </summary>
        private readonly TestDatabase db = new TestDatabase();
        private readonly StandardKernel kernel;

        static DomainServicesModuleTests()
        {
            // Being in the static constructor, registration happens once for the type rather than
            // once per test.
            TestMappers.Register();
        }

        public DomainServicesModuleTests()
        {
            // The schema must exist before any service touches the tables.
            db.Run(System.IO.File.ReadAllText(DomainSchema()));
            // The modules of the client's list that build so far, in its order.
            kernel = new StandardKernel(
                new LegacyInfrastructureNinjectModule(),
                new DomainNinjectModule(),
                new DomainServicesNinjectModule(),
                new DatabaseNinjectModule(),
                new SecurityNinjectModule(),
                new OrmNinjectModule(),
                new IntegrationIfcNinjectModule(),
                new FrontendWpfNinjectModule(),
                new ControlsNinjectModule());
            // What the client's own module binds (the executer and the project), and the
            // preferences that 004's UtilsNinjectModule reads from the open project.
            kernel.Bind<ISqlExecuter>().ToConstant(db.Executer);
            // The stub project's id 1 matches the ProjectId the test gives its room level.
            kernel.Bind<IProject>().ToConstant(new Project());
            // This stub answers every preference with the given default, so no preference is read
            // from the database.
            kernel.Bind<IDbPreferenceService>().ToConstant(new Preferences());
            // Adds convention bindings for the types of the assembly that holds IRoomService.
            OneAssemblyTypeDiscovery.BindByConvention(kernel, typeof(IRoomService).Assembly);
        }

        public void Dispose() => db.Dispose();

        // Deleting rooms runs on the services the module binds; the other services (rooms,
        // items, change lists, firms) resolve, internal classes of Domain.Services too.
        [Fact]
        public void The_client_modules_give_the_desktop_jobs_their_domain_services()
        {
            // The level is saved first so that its generated Id can be set on the rooms.
            var level = Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var store = Save(new Room { RoomLevelId = level.Id, Number = "102", Name = "Store" });

            // Deleting Store leaves only Office, so string_agg returns that single name.
            Assert.True(kernel.Get<IRoomDeletionService>().DeleteRooms(new[] { store }));

            Assert.Equal("Office", db.Scalar("SELECT string_agg(name, ',') FROM room"));
            Assert.NotNull(kernel.Get<IRoomService>());
            Assert.NotNull(kernel.Get<IArticleServices>());
            Assert.NotNull(kernel.Get<IChangeListService>());
            Assert.NotNull(kernel.Get<ICopyFirmService>());
        }

        private T Save<T>(T item) where T : DbParametricItem
        {
            // Resolves the persister for the item's type. The item is returned after saving, and
            // the callers then read its Id.
            Assert.True(kernel.Get<IDbItemPersister<T>>().Save(item));
            return item;
        }

        private static string DomainSchema()
        {
            // Walks from the binary's folder up to the file system root and takes the first
            // ancestor that contains the schema file. If none does, it throws
            // FileNotFoundException.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "012_Domain", "db", "domain-schema.sql");
                if (System.IO.File.Exists(file))
                    return file;
            }
            throw new FileNotFoundException("012_Domain/db/domain-schema.sql not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        private sealed class Preferences : IDbPreferenceService
        {
            public object GetDatabasePreference(string key, object defaultValue) => defaultValue;
        }

        private sealed class Project : IProject
        {
            public string Id => "1";
            public string Name => "Test project";
            public string DatabaseName => "postgres";
            public string ServerName => "127.0.0.1";
            public string Constructor => "Test";
        }
    }
}
