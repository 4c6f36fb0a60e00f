using System;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Configuration;
using Desktop.Common.Firms.Commands;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Domain.Validations;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;
using Integration.Components.Configuration;
using Ninject;
using Torvoza.Galtenix.Configuration;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Through the client's own modules (014 ContainerCreator's list, as far as it loads without a
    // project: the item cache, executer, project and preferences the open project gives are bound here). The program's
    // shared property mapper factory and type discovery are process-wide: these run apart from the other tests.
    [Collection(ConfigureCollection.Name)]
    public sealed class DomainModuleJobTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase();
        private readonly StandardKernel kernel;

        static DomainModuleJobTests()
        {
            TestMappers.Register();
        }

        public DomainModuleJobTests()
        {
            db.Run(System.IO.File.ReadAllText(DomainServiceKernel.SchemaFile()));
            kernel = new StandardKernel(new LegacyInfrastructureNinjectModule(), new DomainNinjectModule(), new DomainServicesNinjectModule(),
                new DatabaseNinjectModule(), new SecurityNinjectModule(), new OrmNinjectModule());
            // Ninject loads its factory extension (Lazy<T>, Func<T>) by itself.
            kernel.Load(new Ninject.Extensions.Factory.FuncModule());
            kernel.Bind<ISqlExecuter>().ToConstant(db.Executer);
            kernel.Bind<IProject>().ToConstant(new Project());
            kernel.Bind<IDbPreferenceService>().ToConstant(new Preferences());
            kernel.Bind<IItemCache>().ToMethod(c => new global::Desktop.Common.ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
            OneAssemblyTypeDiscovery.BindByConvention(kernel, typeof(global::Domain.Services.IClassificationService).Assembly);
        }

        public void Dispose() => db.Dispose();

        // 010 CreateRoomOccurrenceCommand, 007 DeleteOccurrenceCommand: the items picked for the selected rooms
        // become one unsaved occurrence per item and room on each room's list, with the default priority; saving them
        // all reports Success, a change is saved the same way, and the delete removes only the occurrences given.
        // No room, or nothing to save, is refused.
        [Fact]
        public void Room_occurrences_are_made_per_item_and_room_saved_changed_and_deleted()
        {
            var level = Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var office = Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var meeting = Save(new Room { RoomLevelId = level.Id, Number = "102", Name = "Meeting" });
            var chair = Save(new Article { Name = "Chair" });
            var desk = Save(new Article { Name = "Desk" });
            db.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1); INSERT INTO article_room_priority (priority) VALUES ('A');" +
                "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) SELECT 1, r.id, t.id FROM equipment_list_type t, room r");
            var rooms = kernel.Get<IDbItemBuilder<Room>>();
            var list = kernel.Get<IDbItemBuilder<EquipmentListType>>().GetItems(DbFilter.Empty).Single();
            var creation = kernel.Get<ICreateOccurrenceService>();
            var persister = kernel.Get<IOccurrencePersister>();
            string Stored() => db.Scalar("SELECT string_agg(r.name || ' ' || a.name || ' ' || o.quantity || ' ' || o.priority, ',' ORDER BY r.name, a.name) " +
                "FROM occurrence o JOIN room r ON r.id = o.room_id JOIN article a ON a.article_id = o.article_id") as string;

            var made = creation.AddUnsavedRoomOccurrences(new[] { chair, desk }, new[] { rooms.GetItem(office.Id), rooms.GetItem(meeting.Id) }, list, new Quantity(2)).ToList();

            Assert.Equal(4, made.Count);
            Assert.Null(Stored());
            Assert.Equal(PersistOperationStatus.Success, persister.Save(made));
            Assert.Equal("Meeting Chair 2 A,Meeting Desk 2 A,Office Chair 2 A,Office Desk 2 A", Stored());

            var officeChair = made.Single(o => o.Article == chair && o.RoomEquipmentType.RoomId == office.Id);
            officeChair.Quantity = 5;
            Assert.Equal(PersistOperationStatus.Success, persister.Save(new[] { officeChair }));
            Assert.True(kernel.Get<IDeleteComponentService>().DeleteComponents(made.Where(o => o.Article == desk)));
            Assert.Equal("Meeting Chair 2 A,Office Chair 5 A", Stored());

            Assert.Throws<ArgumentException>(() => creation.AddUnsavedRoomOccurrences(new[] { chair }, new Room[0], list, new Quantity(1)));
            Assert.Throws<ArgumentException>(() => persister.Save(new Occurrence[0]));
            Assert.Equal("Chair", creation.AddSaveOccurrence(chair.Id, 1).Article.Name);
        }

        // 011 CreateComponentInSystemCommand, a new system for a stored component: the system is made around the
        // component and saved through the persister factory, then renamed; deleting the system alone keeps the
        // component. (The command's ComponentFactory takes the occurrence property mapper the program registers from
        // the open project, which Mono can't load; DomainServiceTests covers the members' primary system.)
        [Fact]
        public void A_new_system_is_made_around_its_component_and_deleted_without_it()
        {
            var pump = Save(new Article { Name = "Pump" });
            var project = kernel.Get<IProject>();
            var persisters = kernel.Get<IDbItemPersisterFactory>();
            var baseComponent = Save(new Occurrence { Article = pump, Quantity = 1, ProjectId = project.Id });

            var system = kernel.Get<ISystemFactory>().CreateSystemWithBaseComponent(baseComponent, "Loop", project.Id);
            Assert.True(persisters.Get<global::Domain.System>().Save(system));
            system.Name = "Cooling loop";
            Assert.True(persisters.Get<global::Domain.System>().Save(system));

            Assert.Equal("Cooling loop 1", db.Scalar($"SELECT s.name || ' ' || o.quantity FROM system s JOIN occurrence o ON o.occurrence_id = s.base_occurrence_id WHERE s.project_id = '1'"));

            Assert.True(kernel.Get<IDeleteSystemService>().DeleteSystems(new[] { system }));
            Assert.Equal(0L, db.Scalar("SELECT count(*) FROM system"));
            Assert.Equal(1L, db.Scalar("SELECT count(*) FROM occurrence"));
        }

        // 007 DeleteFirmCommand: a firm is renamed through its persister; a firm that is another's parent
        // can't be deleted, also when it is not the first of the selected firms; a firm without children is deleted
        // as the command deletes its selection.
        [Fact]
        public void A_firm_is_renamed_and_only_a_firm_without_children_is_deleted()
        {
            var parent = Save(new Firm { Name = "Acme" });
            var child = Save(new Firm { Name = "Acme North", ParentFirm = parent });
            parent.Name = "Acme Group";
            Save(parent);
            var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(), new UserDataReader(db.Executer), null);
            var scope = new Mediator("Firms");
            var delete = new DeleteFirmCommand(scope, user, kernel.Get<DbItemBuilder<Firm>>(), db.Executer);

            scope.For<Firm>().Selection.Set(parent);
            Assert.False(delete.CanExecute(null));
            scope.For<Firm>().Selection.Set(new[] { child, parent });
            Assert.False(delete.CanExecute(null));
            scope.For<Firm>().Selection.Set(child);
            Assert.True(delete.CanExecute(null));
            Assert.True(delete.ErrorHandledDelete<Firm>(db.Executer));

            Assert.Equal("Acme Group", db.Scalar("SELECT string_agg(name, ',') FROM supplier"));
        }

        // 007's document commands on a room: a document made for a room through the generic file service is
        // stored and listed for the room to a user who may read rooms, to none without room access; a path that names
        // no file is refused. (The property mappers are the ones the program registers at start.)
        [Fact]
        public void A_rooms_document_is_listed_only_to_users_who_may_read_rooms()
        {
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(global::Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance);
            var level = Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var office = Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            User NewUser(int roomRights) => new User("postgres", 1, roomRights, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(), new UserDataReader(db.Executer), null);
            // The logged-in user, which SecurityNinjectModule takes from the open project.
            var reader = NewUser((int)PermissionLevel.Read);
            kernel.Rebind<IUserPermission>().ToConstant(reader);
            kernel.Rebind<IUserResponsibilities>().ToConstant(reader);
            // The type discoverer over the domain's assemblies, as Configure binds it at start.
            var rule = new AssembliesConfigurationBuilder();
            rule.Include("Domain.dll", "Domain.Services.dll");
            var provider = new AssemblyProvider(new[] { new AppDomainAssemblyProvider() }, rule);
            kernel.Bind<ITypeDiscoverer>().ToConstant(new TypeDiscoverer(new Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap));
            var files = kernel.Get<global::Domain.Services.Files.IGenericFileService>();

            Save((RoomFile)files.CreateFor("plan.pdf", "/docs/plan.pdf", new[] { office }));

            Assert.Equal(new[] { "plan.pdf" }, files.GetFilesFor(office, null, reader).Select(f => f.Name));
            Assert.Empty(files.GetFilesFor(office, null, NewUser((int)PermissionLevel.NoAccess)));
            Assert.Throws<InvalidOperationException>(() => files.CreateFor("plan.pdf", "/docs/", new[] { office }));
        }

        private T Save<T>(T item) where T : DbParametricItem
        {
            Assert.True(kernel.Get<IDbItemPersister<T>>().Save(item));
            return item;
        }

        private sealed class Preferences : IDbPreferenceService
        {
            public object GetDatabasePreference(string key, object defaultValue) => key == "default-priority" ? "A" : defaultValue;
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
