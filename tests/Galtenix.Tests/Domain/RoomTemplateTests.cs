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
    // D7 room templates, with the project's item cache as ProjectBase makes it (the cache is
    // process-wide, so these run apart from the other tests).
    [Collection(ConfigureCollection.Name)]
    public sealed class RoomTemplateTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public RoomTemplateTests()
        {
            services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
            services.Kernel.Bind(typeof(IMultiDbItemPersister<>)).To(typeof(MultiDbItemPersister<>));
        }

        public void Dispose() => services.Dispose();

        // A standard template becomes a data-sheet ("R") or an item-list ("E") template; those only
        // go back to standard. A template whose item list a room takes can't become a data-sheet
        // one, one that rooms take their data sheet from can't become an item-list one.
        [Fact]
        public void Templates_convert_between_standard_data_sheet_and_item_list_by_the_rules()
        {
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            var template = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" };
            var withLists = new RoomTemplate { RoomFunctionNumber = "S2", Name = "Lab" };
            var sheetSource = new RoomTemplate { RoomFunctionNumber = "S3", Name = "Store" };
            var service = services.Get<IRoomTemplateService>();
            Assert.True(service.Save(new[] { template, withLists, sheetSource }));
            var floor = new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" };
            Assert.True(services.Get<IDbItemPersister<RoomLevel>>().Save(floor));
            var room = new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office", RdsTemplateId = sheetSource.Id };
            Assert.True(services.Get<IDbItemPersister<Room>>().Save(room));
            services.Run($"INSERT INTO room_equipment_type (type, standard_room_id, room_id, equipment_list_type_id) SELECT 2, {withLists.Id}, {room.Id}, id FROM equipment_list_type");

            var options = service.GetConversionTypeOptions(template).ToList();
            Assert.Equal(new[] { "R", "E" }, options.Select(o => o.TemplateType));
            var toSheet = options[0];
            var toList = options[1];

            Assert.False(service.Convert(new[] { withLists }, toSheet));
            Assert.False(service.Convert(new[] { sheetSource }, toList));
            Assert.True(service.Convert(new[] { withLists }, toList));
            Assert.Equal("E", services.Scalar($"SELECT template_type FROM standard_room WHERE id = {withLists.Id}"));

            Assert.True(service.Convert(new[] { template }, toSheet));
            Assert.Equal("R", services.Scalar($"SELECT template_type FROM standard_room WHERE id = {template.Id}"));
            Assert.False(service.Convert(new[] { template }, toList));
            var back = service.GetConversionTypeOptions(template).Single();
            Assert.True(service.Convert(new[] { template }, back));
            Assert.Null(template.TemplateType);
        }

        // D7: a template copy is a new template with the original's items and data sheet values.
        [Fact]
        public void A_template_copy_takes_its_items_and_data_sheet_values()
        {
            var template = new RoomTemplate { RoomFunctionNumber = "S1", Name = "Office" };
            var service = services.Get<IRoomTemplateService>();
            Assert.True(service.Save(new[] { template }));
            services.Run($"INSERT INTO article_std_room_quantity (room_id, article_id, quantity) VALUES ({template.Id}, 7, 2); " +
                         $"INSERT INTO rfp_std_values (room, flag_no, field_no, text_data) VALUES ({template.Id}, '10', '1', 'oak')");

            var copy = service.Copy(template);

            Assert.NotEqual(template.Id, copy.Id);
            Assert.Equal("Office", copy.Name);
            Assert.Equal(2, services.Scalar($"SELECT quantity FROM article_std_room_quantity WHERE room_id = {copy.Id} AND article_id = 7"));
            Assert.Equal("oak", services.Scalar($"SELECT text_data FROM rfp_std_values WHERE room = {copy.Id}"));
        }
    }
}
