using System.Linq;
using System.Security;
using Desktop.Common;
using Domain;
using Domain.Services;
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
    // Moving occurrences between rooms, with the project's item cache as ProjectBase makes it
    // (process-wide, so these run apart from the other tests) and a user with full rights.
    [Collection(ConfigureCollection.Name)]
    public sealed class MoveOccurrenceTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public MoveOccurrenceTests()
        {
            services.Kernel.Load(new FuncModule());
            // The type discoverer over the domain's assemblies, as Configure binds it at start.
            var rule = new AssembliesConfigurationBuilder();
            rule.Include("Domain.dll", "Domain.Services.dll");
            var provider = new AssemblyProvider(new[] { new AppDomainAssemblyProvider() }, rule);
            services.Kernel.Bind<ITypeDiscoverer>().ToConstant(new TypeDiscoverer(new Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap));
            services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
            services.Kernel.Bind<IUserPermission>().ToMethod(c => new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new SecureString(),
                new UserDataReader(c.Kernel.Get<ISqlExecuter>()), null));
        }

        public void Dispose() => services.Dispose();


        // A new occurrence moves into another room's list only where that room keeps its own list or
        // one derived from its template; a list the room takes unchanged from its template refuses it.
        [Fact]
        public void Occurrences_move_only_into_a_rooms_own_or_derived_list()
        {
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            var from = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            var derived = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Meeting" });
            var templated = services.Save(new Room { RoomLevelId = floor.Id, Number = "103", Name = "Store" });
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            services.Run($"INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) SELECT s.type, s.room, l.id FROM equipment_list_type l, " +
                $"(VALUES (1, {from.Id}), (3, {derived.Id}), (2, {templated.Id})) AS s(type, room)");
            var chair = services.Save(new Article { Name = "Chair" });
            var saved = services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 2 });
            services.Run($"UPDATE occurrence SET room_id = {from.Id}, equipment_list_type_id = (SELECT id FROM equipment_list_type) WHERE occurrence_id = {saved.Id}");
            var occurrence = services.Get<IDbItemBuilder<Occurrence>>().GetItem(saved.Id);
            var list = services.Get<IDbItemBuilder<EquipmentListType>>().GetItems(DbFilter.Empty).Single();
            var mover = services.Get<IMoveOccurrenceService>();
            // A new occurrence loads writable: the schema gives it a quantity row and the user's permission.
            Assert.True(mover.CanOccurrencesBeMoved(new[] { occurrence }));

            Assert.False(mover.MoveOccurrenceToRoom(new[] { occurrence }, templated, list));
            Assert.Equal((long)from.Id, System.Convert.ToInt64(services.Scalar($"SELECT room_id FROM occurrence WHERE occurrence_id = {saved.Id}")));

            Assert.True(mover.MoveOccurrenceToRoom(new[] { occurrence }, derived, list));
            Assert.Equal((long)derived.Id, System.Convert.ToInt64(services.Scalar($"SELECT room_id FROM occurrence WHERE occurrence_id = {saved.Id}")));
        }
    }
}
