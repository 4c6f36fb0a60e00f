/*
 * Loads OrmNinjectModule into a Ninject kernel with constant bindings for the SQL executer, the
 * project and the preferences, plus a type binding for the item builder factory, then saves and
 * reads rooms through what the kernel resolves. Each test gets a database with the domain schema
 * applied in the constructor and released in Dispose. The mappers are registered once for the
 * class, in the static constructor.
 */
using System;
using System.IO;
using Domain;
using Domain.Services;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;
using Ninject;
using Torvoza.Galtenix.Configuration;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// The desktop lists as the client and the plug-ins join them: their containers load 004's
    /// OrmNinjectModule, whose open generic bindings hand every domain item its builder, mapper and
    /// persister. Here the module is loaded with what the other modules bind (database, project,
    /// preferences, the domain's builder factory) against GALTENIX_TEST_PG.
    /// </summary>
    public sealed class NinjectModuleTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase();
        private readonly StandardKernel kernel;

        static NinjectModuleTests()
        {
            TestMappers.Register();
        }

        public NinjectModuleTests()
        {
            // The schema is run before anything is resolved, so the persisters find their tables.
            db.Run(System.IO.File.ReadAllText(DomainSchema()));
            kernel = new StandardKernel(new OrmNinjectModule());
            kernel.Bind<ISqlExecuter>().ToConstant(db.Executer);
            kernel.Bind<IProject>().ToConstant(new TestProject());
            kernel.Bind<IDbPreferenceService>().ToConstant(new NoStoredPreferences());
            kernel.Bind<IDbItemBuilderFactory>().To<DbItemBuilderFactory>();
        }

        public void Dispose() => db.Dispose();

        [Fact]
        public void Rooms_are_saved_and_read_back_through_the_orm_modules_bindings()
        {
            var level = new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" };
            // The level is saved first because the room refers to it by the Id that the save gives
            // the level.
            Assert.True(kernel.Get<IDbItemPersister<RoomLevel>>().Save(level));
            var room = new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" };
            Assert.True(kernel.Get<IDbItemPersister<Room>>().Save(room));

            var read = kernel.Get<IDbItemBuilder<Room>>().GetItem(room.Id);

            Assert.Equal("Office", read.Name);
            Assert.Equal(level.Id, read.RoomLevelId);
            Assert.Equal(room.Id, Convert.ToInt32(db.Scalar("SELECT id FROM room WHERE name = 'Office'")));
            // The factory and the direct binding must return the same mapper instance, so both
            // paths share one mapper per item type.
            Assert.Same(kernel.Get<IDbItemMapperFactory>().Get<Room>(), kernel.Get<IDbItemMapper<Room>>());
        }

        private static string DomainSchema()
        {
            // Walks up from the base directory until a folder holds the schema at this relative
            // path, so the file is found however deep the output folder sits.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "012_Domain", "db", "domain-schema.sql");
                if (System.IO.File.Exists(file))
                    return file;
            }
            throw new FileNotFoundException("012_Domain/db/domain-schema.sql not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        private sealed class NoStoredPreferences : IDbPreferenceService
        {
            /// <summary>
            /// Every preference lookup gets the caller's default, as if nothing were stored.
            /// </summary>
            public object GetDatabasePreference(string key, object defaultValue) => defaultValue;
        }

        /// <summary>
        /// A fixed project whose Id is 1, the same ProjectId the saved room level uses.
        /// </summary>
        private sealed class TestProject : IProject
        {
            public string Id => "1";
            public string Name => "Test project";
            public string DatabaseName => "postgres";
            public string ServerName => "127.0.0.1";
            public string Constructor => "Test";
        }
    }
}
