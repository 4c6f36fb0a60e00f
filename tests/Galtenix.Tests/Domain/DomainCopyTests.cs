using System.Linq;
using Desktop.Common;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Domain.Services.Rooms;
using Domain.Services.Systems;
using Galtenix.Tests.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // Copies of rooms, room levels, item lists and systems through the
    // services, which run the schema's stored functions. The item list service takes the
    // project's item cache (process-wide, so these run apart from the other tests).
    [Collection(ConfigureCollection.Name)]
    public sealed class DomainCopyTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public DomainCopyTests()
        {
            services.Kernel.Load(new Ninject.Extensions.Factory.FuncModule());
            // The property mappers the program registers at start (012's registration).
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(services.Get<IItemPropertyMapperFactory>());
            services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
        }

        public void Dispose() => services.Dispose();


        private long Count(string sql) => (long)services.Scalar("SELECT count(*) FROM " + sql);

        private EquipmentListType NewListType()
        {
            services.Run("INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1)");
            return services.Get<IDbItemBuilder<EquipmentListType>>().Get().Single();
        }

        // A room gets an item list of its own once; the list copies onto another room with its
        // occurrences, replacing the list there, and is deleted with them.
        [Fact]
        public void Item_lists_are_created_once_copied_with_their_occurrences_and_deleted_with_them()
        {
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            var office = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            var meeting = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Meeting" });
            var type = NewListType();
            var lists = services.Get<IEquipmentListService>();

            Assert.True(lists.CreateUnique(new[] { office }, type));
            Assert.True(lists.CreateUnique(new[] { office }, type));
            Assert.Equal(1L, Count($"room_equipment_type WHERE room_id = {office.Id} AND type = 1"));
            services.Run($"INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity) VALUES ({office.Id}, {type.Id}, 7, 2), ({meeting.Id}, {type.Id}, 8, 1)");

            Assert.True(lists.Copy(office, type, new[] { meeting }));
            Assert.Equal(1L, Count($"occurrence WHERE room_id = {meeting.Id} AND article_id = 7 AND quantity = 2"));
            Assert.Equal(0L, Count($"occurrence WHERE room_id = {meeting.Id} AND article_id = 8"));

            Assert.True(lists.Delete(new[] { office }, type));
            Assert.Equal(0L, Count($"occurrence WHERE room_id = {office.Id}"));
            Assert.Equal(0L, Count($"room_equipment_type WHERE room_id = {office.Id}"));
            Assert.Equal(1L, Count($"occurrence WHERE room_id = {meeting.Id}"));
        }

        // Rooms copied onto another level take their item lists along and lose their function number;
        // copying "as a move" marks the originals deleted with the reason in their log. A level
        // copy takes its sublevels and the rooms not deleted.
        [Fact]
        public void Room_and_level_copies_take_their_contents_and_a_marked_copy_retires_the_original()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor", ParentId = building.Id });
            var annex = services.Save(new RoomLevel { ProjectId = "1", Number = "2", Name = "Annex" });
            var office = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", RoomFunctionNumber = "F.101", Name = "Office" });
            var type = NewListType();
            Assert.True(services.Get<IEquipmentListService>().CreateUnique(new[] { office }, type));
            services.Run($"INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity) VALUES ({office.Id}, {type.Id}, 7, 2)");
            var rooms = services.Get<IRoomService>();
            var levels = services.Get<IRoomLevelService>();

            var copies = rooms.Copy(new[] { office }, annex, 2).ToList();
            Assert.Equal(2, copies.Count);
            Assert.All(copies, c => Assert.Equal(annex.Id, c.RoomLevelId));
            Assert.All(copies, c => Assert.Null(c.RoomFunctionNumber));
            Assert.All(copies, c => Assert.Equal("101", c.Number));
            Assert.Equal(3L, Count($"occurrence WHERE article_id = 7"));

            var moved = rooms.Copy(new[] { office.Id }, annex.Id, true, "Moved to the annex").Single();
            Assert.NotEqual(office.Id, moved);
            Assert.True(rooms.Get(office.Id, false).Deleted);
            Assert.Null(rooms.Get(office.Id));
            Assert.Equal("Moved to the annex", services.Scalar($"SELECT note FROM log_room_view WHERE room_id = {office.Id}"));

            Assert.True(levels.IsRoomLevelParentOfOtherRoomLevel(building.Id, floor.Id));
            Assert.False(levels.IsRoomLevelParentOfOtherRoomLevel(floor.Id, building.Id));
            var buildingCopy = levels.CopyRoomLevelIntoRoomLevel(building, annex);
            Assert.True(levels.IsRoomLevelParentOfOtherRoomLevel(annex.Id, buildingCopy));
            Assert.Equal(1L, Count($"room_function_structure WHERE parent = {buildingCopy} AND name = 'Floor'"));
            Assert.Equal(0L, Count($"room r JOIN room_function_structure l ON l.id = r.level WHERE l.parent = {buildingCopy}"));
        }

        // Merging a room into another pairs their occurrences by item; a pair's quantities add up in the
        // room kept, a lone occurrence moves there, and the merged room is left empty.
        [Fact]
        public void Merging_rooms_adds_paired_quantities_and_moves_the_rest_into_the_room_kept()
        {
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            var office = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            var meeting = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Meeting" });
            services.Run($"INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity) VALUES " +
                         $"({office.Id}, 1, 7, 2), ({office.Id}, 1, 8, 1), ({meeting.Id}, 1, 7, 3), ({meeting.Id}, 1, 9, 1)");

            var results = services.Get<ICompareOccurrencesService>().CompareRoomOccurrences(office, meeting).ToList();
            Assert.Equal(new[] { "OnlyExistsForSource", "OnlyExistsForTarget", "SourceEqualsTarget" }, results.Select(r => r.Status.ToString()).OrderBy(s => s));

            Assert.True(services.Get<IMergeOccurrencesService>().MergeOccurrences(office, meeting));

            Assert.Equal(0L, Count($"occurrence WHERE room_id = {office.Id}"));
            Assert.Equal(5, services.Scalar($"SELECT quantity FROM occurrence WHERE room_id = {meeting.Id} AND article_id = 7"));
            Assert.Equal(3L, Count($"occurrence WHERE room_id = {meeting.Id}"));
        }

        // A system copy gets a copy of its component, which leads it as its primary member;
        // the original keeps its own. A system that does not exist gives no copy.
        [Fact]
        public void A_system_copy_gets_its_own_component_as_primary_member()
        {
            var pump = services.Save(new global::Domain.System { ProjectId = "1", Name = "Pump loop" });
            var component = services.Save(new Occurrence { ProjectId = "1", Quantity = 1 });
            Assert.True(services.Get<IAddOccurrencesToSystemService>().AddOccurrencesToSystem(pump, new[] { component }));
            services.Run($"UPDATE system SET base_occurrence_id = {component.Id} WHERE id = {pump.Id}");
            var copier = new CopySystemService(services.Get<global::Infrastructure.Data.ISqlExecuter>(), services.Get<IProject>());

            var copy = copier.CopySystem(pump);

            Assert.Equal("Pump loop", copy.Name);
            Assert.NotEqual(pump.Id, copy.Id);
            Assert.NotNull(copy.SystemComponent);
            Assert.NotEqual(component.Id, copy.SystemComponent.Id);
            Assert.Equal(1L, Count($"primary_system WHERE system_id = {copy.Id} AND occurrence_id = {copy.SystemComponent.Id}"));
            Assert.Equal(1L, Count($"primary_system WHERE system_id = {pump.Id} AND occurrence_id = {component.Id}"));
        }

        // A data sheet derived from a room template takes the template's values as the room's
        // own (each remembering the template's); a copy of that sheet is the other room's own; a
        // sheet taken from the template keeps no values of the room's.
        [Fact]
        public void Data_sheets_from_templates_and_copies_take_the_template_or_room_values()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var office = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var meeting = services.Save(new Room { RoomLevelId = level.Id, Number = "102", Name = "Meeting" });
            services.Run("INSERT INTO rfp_std_values (room, flag_no, field_no, text_data) VALUES (9, '10', '1', 'oak'), (9, '10', '2', 'white')");
            var sheets = services.Get<IRoomRDSService>();

            Assert.True(sheets.CreateDerivedRDS(9, new[] { office }));
            Assert.Equal(RDSStatus.Derived, office.RdsType);
            Assert.Equal(2L, Count($"rfp_values WHERE id = {office.Id} AND has_std_data AND std_text_data = text_data"));

            Assert.True(sheets.CopyRDS(office, new[] { meeting }));
            Assert.Equal(RDSStatus.Unique, meeting.RdsType);
            Assert.Equal("white", services.Scalar($"SELECT text_data FROM rfp_values WHERE id = {meeting.Id} AND field_no = '2'"));

            Assert.True(sheets.CreateStandardRDS(9, new[] { office }));
            Assert.Equal(RDSStatus.Standard, office.RdsType);
            Assert.Equal(9, services.Scalar($"SELECT rfp_standard_room FROM room WHERE id = {office.Id}"));
            Assert.Equal(0L, Count($"rfp_values WHERE id = {office.Id}"));
            Assert.Equal(2L, Count($"rfp_values WHERE id = {meeting.Id}"));
        }

        // An item's sub-items are added to another item, leaving out those it has and the
        // item itself; a product copied under another item keeps its values; combining items hands
        // the occurrences of the one to the other.
        [Fact]
        public void Item_structure_copies_skip_what_the_target_has_and_combining_moves_occurrences()
        {
            var desk = services.Save(new Article { Name = "Desk" });
            var table = services.Save(new Article { Name = "Table" });
            var leg = services.Save(new Article { Name = "Leg" });
            services.Run($"INSERT INTO article_sub_article (parent_id, sub_id, quantity, quantity_calculate) VALUES " +
                         $"({desk.Id}, {leg.Id}, 4, true), ({desk.Id}, {table.Id}, 1, true), ({table.Id}, {leg.Id}, 3, true)");
            var product = services.Save(new Product { ArticleId = desk.Id, Name = "Desk 2000" });
            services.Run($"INSERT INTO occurrence (room_id, article_id, quantity) VALUES (1, {desk.Id}, 2), (2, {desk.Id}, 1)");

            services.Get<ICopySubsService>().CopySubs(desk, table);
            Assert.Equal(1L, Count($"article_sub_article WHERE parent_id = {table.Id}"));
            Assert.Equal(3, services.Scalar($"SELECT quantity FROM article_sub_article WHERE parent_id = {table.Id}"));

            var copy = services.Get<global::Domain.Services.Products.IProductService>().CopyProductToArticle(product.Id, table.Id);
            Assert.Equal("Desk 2000", copy.Name);
            Assert.Equal(table.Id, copy.ArticleId);

            Assert.True(services.Get<ITransferOccurrenceService>().TransferOccurrence(new[] { desk }, table));
            Assert.Equal(2L, Count($"occurrence WHERE article_id = {table.Id}"));
            Assert.Equal(0L, Count($"occurrence WHERE article_id = {desk.Id}"));
        }

        // An item document is read with the user's best permission among its items and the
        // number of its items the user may not see; such a document is read-only.
        [Fact]
        public void Item_documents_carry_the_users_permission_and_the_items_hidden_from_the_user()
        {
            var desk = services.Save(new Article { Name = "Desk" });
            var lamp = services.Save(new Article { Name = "Lamp" });
            services.Run($"UPDATE article SET article_permission = 2 WHERE article_id = {desk.Id}; UPDATE article SET article_permission = 4 WHERE article_id = {lamp.Id}");
            var files = services.Get<global::Domain.Services.Files.IArticleFileService>();
            services.Save(files.Create("plan.pdf", "/docs/plan.pdf", new[] { desk, lamp }));
            services.Save(files.Create("desk.pdf", "/docs/desk.pdf", new[] { desk }));
            var mapper = services.Get<IItemPropertyMapperFactory>().Get<ArticleFile>();
            var load = new[] { mapper.GetProperty(f => f.UserPermission), mapper.GetProperty(f => f.HiddenArticleCount) };

            var plan = files.GetFilesByName("plan.pdf", load).Single();
            var own = files.GetFilesByName("desk.pdf", load).Single();

            Assert.Equal(PermissionLevel.Limited, plan.UserPermission);
            Assert.Equal(1, plan.HiddenArticleCount);
            Assert.Equal(0, own.HiddenArticleCount);
            Assert.True(plan.CanBeRead(null));
            Assert.True(plan.IsReadOnly(null));
        }

        // A responsibility's documents are those stored for it, not another responsibility's.
        [Fact]
        public void A_responsibilitys_documents_are_the_ones_stored_for_it()
        {
            var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>()), null);
            services.Kernel.Bind<IUserPermission>().ToConstant(user);
            services.Kernel.Bind<IUserResponsibilities>().ToConstant(user);
            services.Run("INSERT INTO article_responsibility (responsibility, name) VALUES ('EL', 'Electrical'), ('HV', 'Heating')");
            var responsibilities = services.Get<IDbItemBuilder<Responsibility>>().Get().OrderBy(r => r.Code).ToList();
            var files = services.Get<global::Domain.Services.Files.IResponsibilityFileService>();
            services.Save(files.Create("wiring.pdf", "/docs/wiring.pdf", new[] { responsibilities[0] }));
            services.Save(files.Create("boiler.pdf", "/docs/boiler.pdf", new[] { responsibilities[1] }));
            var mapper = services.Get<IItemPropertyMapperFactory>().Get<ResponsibilityFile>();

            var electrical = files.GetFilesFor(responsibilities[0], new[] { mapper.GetProperty(f => f.Name) }).ToList();

            Assert.Equal(new[] { "wiring.pdf" }, electrical.Select(f => f.Name));
            Assert.Equal("EL", electrical[0].Responsibility.Code);
        }

        // Splitting an occurrence of quantity three leaves three occurrences of one in the same
        // room and list; the original keeps its existing quantity.
        [Fact]
        public void Splitting_an_occurrence_leaves_one_occurrence_a_unit()
        {
            services.Run("INSERT INTO occurrence (room_id, equipment_list_type_id, article_id, quantity, existing_quantity) VALUES (4, 5, 7, 3, 1)");
            var original = (int)services.Scalar("SELECT occurrence_id FROM occurrence");

            Assert.True(services.Get<IArticleOccurrenceService>().SplitArticleOccurrences(original));

            Assert.Equal(3L, Count("occurrence WHERE room_id = 4 AND equipment_list_type_id = 5 AND article_id = 7 AND quantity = 1"));
            Assert.Equal(1, services.Scalar($"SELECT existing_quantity FROM occurrence WHERE occurrence_id = {original}"));
            Assert.Equal(0L, Count($"occurrence WHERE occurrence_id <> {original} AND existing_quantity <> 0"));
        }

        // An item added to a room template goes to the most specific item list taking its
        // responsibility (fewest responsibilities, then position), else to the first list that
        // takes any.
        [Fact]
        public void An_item_goes_to_the_most_specific_list_taking_its_responsibility()
        {
            services.Run("INSERT INTO equipment_list_type (id, name, position) VALUES (1, 'General', 1), (2, 'Technical', 2), (3, 'Electrical', 3);" +
                         "INSERT INTO equipment_list_type_responsibility_map VALUES (2, 'EL'), (2, 'HV'), (3, 'EL')");
            var lists = services.Get<EquipmentListTypeService>();

            Assert.Equal("Electrical", lists.GetBestListToAddTo(new RoomTemplate(), "EL").Name);
            Assert.Equal("Technical", lists.GetBestListToAddTo(new RoomTemplate(), "HV").Name);
            Assert.Equal("General", lists.GetBestListToAddTo(new RoomTemplate(), "VVS").Name);
        }

        // An item's sub-item categories are those of the nearest item level up its chain that
        // names any (a parent's are not merged in); for several items, the categories all share.
        [Fact]
        public void Sub_item_categories_come_from_the_nearest_level_naming_them_and_are_shared_by_all_items()
        {
            var furniture = services.Save(new ArticleLevel { Number = "1", Name = "Furniture" });
            var chairs = services.Save(new ArticleLevel { Number = "1", Name = "Chairs", ParentId = furniture.Id });
            var lamps = services.Save(new ArticleLevel { Number = "2", Name = "Lamps" });
            var stools = services.Save(new ArticleLevel { Number = "2", Name = "Stools", ParentId = furniture.Id });
            services.Run("INSERT INTO article_sub_category (id, name) VALUES (1, 'Legs'), (2, 'Cushions'), (3, 'Bulbs');" +
                         $"INSERT INTO article_func_structure_article_sub_category_map VALUES ({furniture.Id}, 1), ({furniture.Id}, 2), ({lamps.Id}, 2), ({lamps.Id}, 3), ({stools.Id}, 1)");
            var chair = new Article { ArticleLevelId = chairs.Id };
            var categories = services.Get<global::Domain.Services.ViewFilters.SubArticleCategoryService>();

            Assert.Equal(new[] { "Cushions", "Legs" }, categories.GetSubArticleCategories(chair).Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Legs" }, categories.GetSubArticleCategories(new Article { ArticleLevelId = stools.Id }).Select(c => c.Name));
            Assert.Equal(new[] { "Cushions" }, categories.GetSubArticleCategories(new[] { chair, new Article { ArticleLevelId = lamps.Id } }).Select(c => c.Name));
        }

        // Copying items to rooms: a copy whose targets include the source room is refused with
        // a reason; no item list or no target room is an argument error.
        [Fact]
        public void Items_are_not_copied_onto_their_own_room()
        {
            var office = new Room { Id = 4 };
            var meeting = new Room { Id = 5 };
            var copier = services.Get<ICopyItemsToServiceRoomService>();

            Assert.True(copier.CanCopyItems(office, new[] { meeting }, 1, out var reason));
            Assert.Null(reason);
            Assert.False(copier.CanCopyItems(office, new[] { meeting, office }, 1, out reason));
            Assert.Equal(global::Languages.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), reason);
            Assert.Throws<System.ArgumentException>(() => copier.CanCopyItems(office, new[] { meeting }, 0, out reason));
            Assert.Throws<System.ArgumentException>(() => copier.CanCopyItems(office, new Room[0], 1, out reason));
        }
    }
}
