/*
 * Tests the room template services against a test database: converting between template types,
 * copying a template, copying a room's items and data sheet onto a template, and switching rooms
 * to a template. Each test gets its own DomainServiceKernel with a singleton item cache and a
 * multi-item persister, and disposes it afterwards. SwitchSetUp binds a user whose room and
 * equipment rights the switch tests vary. It then seeds a list type, a template with area 12, an
 * unnamed room with its own list and one item, and a named room with area 20.
 */
using System.Linq;
using Desktop.Common;
using Domain;
using Domain.Services;
using Domain.Services.Rooms;
using Galtenix.Tests.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Room templates, with the project's item cache as ProjectBase makes it (the cache is
    // process-wide, so these run apart from the other tests).
    [Collection(ConfigureCollection.Name)]
    public sealed class RoomTemplateTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public RoomTemplateTests()
        {
            services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
            // An open generic binding, so every IMultiDbItemPersister<T> resolves to
            // MultiDbItemPersister<T>.
            services.Kernel.Bind(typeof(IMultiDbItemPersister<>)).To(typeof(MultiDbItemPersister<>));
        }

        public void Dispose() => services.Dispose();

        // A standard template becomes a data-sheet ("R") or an item-list ("E") template; those only
        // go back to standard. A template whose item list a room takes can't become a data-sheet
        // one, one that rooms take their data sheet from can't become an item-list one.
        [Fact]
        public void Templates_convert_between_standard_data_sheet_and_item_list_by_the_rules()
        {
            // A single list type row, so the SELECT ... FROM equipment_list_type below yields
            // exactly one id.
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            var template = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" };
            var withLists = new RoomTemplate { RoomFunctionNumber = "S2", Name = "Lab" };
            var sheetSource = new RoomTemplate { RoomFunctionNumber = "S3", Name = "Store" };
            var service = services.Get<IRoomTemplateService>();
            Assert.True(service.Save(new[] { template, withLists, sheetSource }));
            var floor = new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" };
            Assert.True(services.Get<IDbItemPersister<RoomLevel>>().Save(floor));
            // The room takes its data sheet from sheetSource through RdsTemplateId. This is the
            // link that blocks sheetSource from becoming an item-list template.
            var room = new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office", RdsTemplateId = sheetSource.Id };
            Assert.True(services.Get<IDbItemPersister<Room>>().Save(room));
            // A type 2 row ties the room's item list to withLists. Type 1 marks a room's own list,
            // as in SwitchSetUp.
            services.Run($"INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id) SELECT 2, {withLists.Id}, {room.Id}, id FROM equipment_list_type");

            // A standard template is offered R, then E. The two options are picked by position, so
            // this order matters.
            var options = service.GetConversionTypeOptions(template).ToList();
            Assert.Equal(new[] { "R", "E" }, options.Select(o => o.TemplateType));
            var toSheet = options[0];
            var toList = options[1];

            Assert.False(service.Convert(new[] { withLists }, toSheet));
            Assert.False(service.Convert(new[] { sheetSource }, toList));
            // withLists can still become an item-list template, and the stored template_type is
            // then "E".
            Assert.True(service.Convert(new[] { withLists }, toList));
            Assert.Equal("E", services.Scalar($"SELECT template_type FROM standard_room WHERE id = {withLists.Id}"));

            Assert.True(service.Convert(new[] { template }, toSheet));
            Assert.Equal("R", services.Scalar($"SELECT template_type FROM standard_room WHERE id = {template.Id}"));
            // An R template cannot go straight to E. Its only option is back to standard, which
            // also clears TemplateType on the object.
            Assert.False(service.Convert(new[] { template }, toList));
            var back = service.GetConversionTypeOptions(template).Single();
            Assert.True(service.Convert(new[] { template }, back));
            Assert.Null(template.TemplateType);
        }

        // A template copy is a new template with the original's items and data sheet values.
        [Fact]
        public void A_template_copy_takes_its_items_and_data_sheet_values()
        {
            var template = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" };
            var service = services.Get<IRoomTemplateService>();
            Assert.True(service.Save(new[] { template }));
            // The template's item quantity and a data sheet text value, both keyed by the
            // template's id.
            services.Run($"INSERT INTO article_std_room_quantity (room_id, article_id, quantity) VALUES ({template.Id}, 7, 2); " +
                         $"INSERT INTO rfp_std_values (room, flag_no, field_no, text_data) VALUES ({template.Id}, '10', '1', 'oak')");

            var copy = service.Copy(template);

            // Copy returns a new saved template with its own id. The queries by copy.Id show that
            // both rows were duplicated under it.
            Assert.NotEqual(template.Id, copy.Id);
            Assert.Equal("Office", copy.Name);
            Assert.Equal(2, services.Scalar($"SELECT quantity FROM article_std_room_quantity WHERE room_id = {copy.Id} AND article_id = 7"));
            Assert.Equal("oak", services.Scalar($"SELECT text_data FROM rfp_std_values WHERE room = {copy.Id}"));
        }

        // A room's items and data sheet copy onto a template (its items kept as the template's, the room
        // keeping its own); a room and a template are never the same room, whatever their ids.
        [Fact]
        public void A_rooms_items_and_data_sheet_copy_onto_a_template_and_the_room_keeps_its_own()
        {
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            // The cast to int requires the id column to come back as integer.
            var list = (int)services.Scalar("SELECT id FROM equipment_list_type");
            var template = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" };
            Assert.True(services.Get<IRoomTemplateService>().Save(new[] { template }));
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            var room = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office", RdsType = RDSStatus.Unique });
            services.Run($"INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity) VALUES ({room.Id}, {list}, 7, 2); " +
                         $"INSERT INTO rfp_values (id, flag_no, field_no, text_data) VALUES ({room.Id}, '10', '1', 'oak')");
            var copier = services.Get<ICopyItemsFromRoomToRoomTemplateService>();

            // Unsaved objects that carry only Id 4 are enough for this check, and the reason
            // returned through out is discarded.
            Assert.True(copier.CanCopyItems(new Room { Id = 4 }, new[] { new RoomTemplate { Id = 4 } }, list, out _));
            Assert.True(copier.CopyItems(room, new[] { template }, list));
            Assert.True(services.Get<IRoomTemplateService>().CopyRoomDataFromRoomToTemplate(room, template));

            // The room's item lands on the template under the same list with a quantity_id set. It
            // is not a bare copy of the occurrence row.
            Assert.Equal(2, services.Scalar($"SELECT quantity FROM article_std_room_quantity WHERE room_id = {template.Id} AND article_id = 7 AND equipment_list_type_id = {list} AND quantity_id IS NOT NULL"));
            // The room's own occurrence row is left in place, so the items are copied, not moved.
            Assert.Equal(1L, services.Scalar($"SELECT count(*) FROM occurrence WHERE room_id = {room.Id} AND article_id = 7"));
            Assert.Equal("oak", services.Scalar($"SELECT text_data FROM rfp_std_values WHERE room = {template.Id}"));
        }

        // Switching rooms to a template: a room without a name or area takes the template's, every room takes
        // the template's data sheet and, in place of its own, the template's item lists.
        [Fact]
        public void Switching_rooms_to_a_template_gives_them_its_data_sheet_and_item_lists()
        {
            // Every right is 1 here, so every step of the switch may run.
            var (office, unnamed, lab) = SwitchSetUp(roomRights: 1, equipmentRights: 1);

            Assert.True(services.Get<ISwitchTemplateService>().SwitchTemplate(new[] { unnamed, lab }, office, new SwitchTemplateOptions { CopyRDS = true }));

            // The unnamed room takes the template's name and area of 12.
            Assert.Equal("Office", services.Scalar($"SELECT name FROM room WHERE id = {unnamed.Id}"));
            Assert.Equal(12M, services.Scalar($"SELECT programmed_sqm FROM room WHERE id = {unnamed.Id}"));
            // Lab already has a name and an area of 20, so it keeps both.
            Assert.Equal("Lab", services.Scalar($"SELECT name FROM room WHERE id = {lab.Id}"));
            Assert.Equal(20M, services.Scalar($"SELECT programmed_sqm FROM room WHERE id = {lab.Id}"));
            // Both rooms now take their data sheet from office: rfp_type 2 with office as
            // rfp_standard_room.
            Assert.Equal(2L, services.Scalar($"SELECT count(*) FROM room WHERE rfp_type = 2 AND rfp_standard_room = {office.Id}"));
            // Each room's own type 1 list is replaced by a type 2 row pointing at office.
            Assert.Equal(2L, services.Scalar($"SELECT count(*) FROM room_equipment_type WHERE type = 2 AND standard_room_id = {office.Id}"));
            // The unnamed room's item belonged to its own list and is gone with it.
            Assert.Equal(0L, services.Scalar("SELECT count(*) FROM occurrence"));
        }

        // Template rules: each step is gated by the user's rights - limited room rights take the data sheet but leave name
        // and area; without limited item rights the rooms keep their own lists and items.
        [Fact]
        public void Switching_a_template_changes_only_what_the_users_rights_allow()
        {
            // Room rights 2 map to Limited. Equipment rights 3 stay below Limited, so the item
            // lists must not change.
            var (office, unnamed, lab) = SwitchSetUp(roomRights: 2, equipmentRights: 3);

            Assert.True(services.Get<ISwitchTemplateService>().SwitchTemplate(new[] { unnamed }, office, new SwitchTemplateOptions { CopyRDS = true }));

            // coalesce makes a null and an empty name compare alike. Either way, the template's
            // name is not applied.
            Assert.Equal(string.Empty, services.Scalar($"SELECT coalesce(name, '') FROM room WHERE id = {unnamed.Id}"));
            Assert.Equal(office.Id, services.Scalar($"SELECT rfp_standard_room FROM room WHERE id = {unnamed.Id}"));
            // The room's own type 1 list and its item survive.
            Assert.Equal(1, services.Scalar($"SELECT type FROM room_equipment_type WHERE room_id = {unnamed.Id}"));
            Assert.Equal(1L, services.Scalar("SELECT count(*) FROM occurrence"));
        }

        private (RoomTemplate, Room, Room) SwitchSetUp(int roomRights, int equipmentRights)
        {
            // The second and third numeric arguments carry the room and equipment rights under
            // test. Binding the user as a constant makes every service see the same user.
            services.Kernel.Bind<IUserPermission>().ToConstant(new User("postgres", 1, roomRights, equipmentRights, 1, 1, 1, 1, 1, 1, 1, 1, true, false,
                new System.Security.SecureString(), new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>()), null));
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            var office = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office", ProgramArea = 12 };
            Assert.True(services.Get<IRoomTemplateService>().Save(new[] { office }));
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            var unnamed = services.Save(new Room { RoomLevelId = floor.Id, Number = "101" });
            var lab = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Lab", ProgramArea = 20 });
            // Gives the unnamed room its own list and one item in it, which the switch either
            // replaces or keeps.
            services.Run($"INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) SELECT 1, {unnamed.Id}, id FROM equipment_list_type; " +
                         $"INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity) SELECT {unnamed.Id}, id, 7, 1 FROM equipment_list_type");
            return (office, unnamed, lab);
        }
    }
}
