using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Domain.Services.ChangeLists;
using Domain.Services.ExcelExports;
using Domain.Services.ExistingEquipments;
using Domain.Services.Images;
using Domain.Services.Rooms;
using Domain.Services.Systems;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Domain
{
    // The domain services against PostgreSQL, joined as the program joins them
    // (see DomainServiceKernel).
    public sealed class DomainServiceTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose() => services.Dispose();


        // Room level rules: a level number may appear once under one parent; rooms go only on levels
        // without child levels; new rooms cannot be deleted or marked deleted, and deleting stored
        // rooms removes only those; a room marked deleted can be reactivated.
        [Fact]
        public void Level_numbers_and_room_placement_and_deletion_follow_the_rules()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "2", Name = "Floor", ParentId = building.Id });
            var otherFloor = new RoomLevel { ProjectId = "1", Number = "2", Name = "Copy" };
            var kept = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            var removed = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Store" });
            var levels = services.Get<IRoomLevelService>();
            var deletion = services.Get<IRoomDeletionService>();

            Assert.True(levels.ExistsRoomLevelNumberInRoomLevel(otherFloor, building));
            Assert.False(levels.ExistsRoomLevelNumberInRoomLevel(otherFloor, floor));
            Assert.False(levels.CanMoveRooms(new[] { kept }, building));
            Assert.True(levels.CanMoveRooms(new[] { kept }, floor));
            Assert.True(levels.HasRoomsOrChildrenLevels(floor));

            Assert.Throws<System.ArgumentException>(() => deletion.DeleteRooms(new[] { new Room() }));
            Assert.Throws<System.ArgumentException>(() => deletion.MarkRoomAsDeleted(new[] { new Room() }, "gone"));
            Assert.True(deletion.MarkRoomAsDeleted(new Room[0], "nothing"));
            Assert.True(deletion.DeleteRooms(new[] { removed }));
            Assert.Equal("Office", services.Scalar("SELECT string_agg(name, ',') FROM room"));

            // A room marked deleted comes back when reactivated; a live room is left as it is.
            var reactivation = services.Get<IRoomReactivationService>();
            Assert.False(reactivation.ReactivateRoom(kept));
            Assert.True(deletion.MarkRoomAsDeleted(new[] { kept }, "moved out"));
            Assert.True(kept.Deleted);
            Assert.True(reactivation.ReactivateRoom(kept));
            Assert.False(kept.Deleted);
            Assert.Equal(false, services.Scalar($"SELECT deleted FROM room WHERE id = {kept.Id}"));
        }

        // An administrator deletes a level with rooms or sublevels (DeleteRoomLevelCommand's cascade through the
        // program's ISqlExecuter): the level, its sublevels and their rooms go; its parent and the parent's rooms stay.
        [Fact]
        public void A_cascaded_level_delete_takes_its_sublevels_and_their_rooms()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "2", Name = "Floor", ParentId = building.Id });
            var wing = services.Save(new RoomLevel { ProjectId = "1", Number = "3", Name = "Wing", ParentId = floor.Id });
            services.Save(new Room { RoomLevelId = building.Id, Number = "001", Name = "Lobby" });
            services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            services.Save(new Room { RoomLevelId = wing.Id, Number = "201", Name = "Store" });

            // The call 010 DeleteRoomLevelCommand makes after its confirmations (WPF dialogs).
            Assert.True(services.Get<ISqlExecuter>().ExecuteNonQuery("SELECT delete_room_level(:id)", new ParamDictionary { { "id", floor.Id } }));

            Assert.Equal("Building", services.Scalar("SELECT string_agg(name, ',') FROM room_function_structure"));
            Assert.Equal("Lobby", services.Scalar("SELECT string_agg(name, ',') FROM room"));
        }

        // (Occurrences imported by classification number: 007 ImportOccurrenceFromExcelByClassificationNumberViewModel
        // asks 013 for the items of a component's code): the candidates are the items filed under that entry of the
        // number-giving item classification that the user may use, narrowed to a name whatever its case; an entry of
        // another classification gives none.
        [Fact]
        public void The_items_for_a_classification_code_are_the_usable_ones_filed_under_it_in_the_numbering_classification()
        {
            var numbering = services.Save(new ClassificationType { Name = "Codes", IsNumberGiving = true, IsItemClassification = true });
            var groups = services.Save(new ClassificationType { Name = "Groups", IsItemClassification = true });
            var chair = services.Save(new Article { Name = "Chair" });
            var stool = services.Save(new Article { Name = "Stool" });
            var hidden = services.Save(new Article { Name = "Bench" });
            var lamp = services.Save(new Article { Name = "Lamp" });
            services.Run($"UPDATE article SET article_permission = CASE article_id WHEN {hidden.Id} THEN {(int)PermissionLevel.NoAccess} ELSE {(int)PermissionLevel.Write} END;" +
                $"INSERT INTO article_classification (classification_type_id, classification_entry_id, article_id) VALUES " +
                $"({numbering.Id}, 10, {chair.Id}), ({numbering.Id}, 10, {stool.Id}), ({numbering.Id}, 10, {hidden.Id}), ({numbering.Id}, 11, {lamp.Id}), ({groups.Id}, 10, {lamp.Id})");
            // The program's item cache; the article property mapper and level service the other suggestions use are not
            // on this path (the client registers the mapper only with a logged-in project).
            var builders = services.Get<IDbItemBuilderFactory>();
            var suggestions = new ArticleSuggestionsServiceForCreateComponent(new global::Desktop.Common.ItemsCache(DbItemMapperFactory.Instance, builders), builders, null, null);
            ClassificationEntry Entry(int id, ClassificationType type) => new ClassificationEntry { Id = id, ClassificationType = new ClassificationType { Id = type.Id }, Code = "433" };

            Assert.Equal(new[] { "Chair", "Stool" }, suggestions.GetSuggestionForClassification(Entry(10, numbering)).Select(a => a.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Stool" }, suggestions.GetSuggestionForClassification(Entry(10, numbering), "STOOL").Select(a => a.Name));
            Assert.Empty(suggestions.GetSuggestionForClassification(Entry(10, groups)));
        }

        // Copy a firm; the copy gets the next free " (n)" name, no organisation number, and
        // copies of the contacts.
        [Fact]
        public void Copying_a_firm_numbers_the_copy_and_copies_its_contacts()
        {
            var firm = services.Save(new Firm { Name = "Acme", OrganizationNumber = "991" });
            services.Save(new FirmContact { Firm = firm, FirstName = "Ann", LastName = "Lee" });
            var copier = services.Get<ICopyFirmService>();

            Assert.True(copier.CopyFirm(firm, out var copy));
            Assert.True(copier.CopyFirm(copy, out var copyOfCopy));

            Assert.Equal("Acme (1)", copy.Name);
            Assert.Null(copy.OrganizationNumber);
            Assert.Equal("Acme (2)", copyOfCopy.Name);
            Assert.Equal(3L, services.Scalar("SELECT count(*) FROM supplier"));
            Assert.Equal(3L, services.Scalar("SELECT count(*) FROM supplier_contact WHERE first_name = 'Ann'"));
            Assert.Equal(1L, services.Scalar($"SELECT count(*) FROM supplier_contact WHERE supplier_id = {copy.Id}"));
        }

        // Room levels and rooms created through the ORM, read and counted by the room level
        // service over the level tree.
        [Fact]
        public void Room_levels_and_rooms_are_stored_and_the_level_service_sees_the_tree()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "2", Name = "Floor", ParentId = building.Id });
            var levels = services.Get<IRoomLevelService>();

            Assert.Equal("Floor", levels.Get(floor.Id).Name);
            Assert.True(levels.HasChildrenLevels(building));
            Assert.False(levels.HasRoomsOrChildrenLevels(floor));
            Assert.Equal(1, levels.CountDescendants(building.Id).AllDescendantsCount);

            floor.Name = "Ground floor";
            services.Save(floor);
            Assert.Equal("Ground floor", services.Scalar($"SELECT name FROM room_function_structure WHERE id = {floor.Id}"));
        }
    

        // Occurrences created while being added to a system become its members and,
        // having no primary system yet, take it as their primary one; deleting the system with its
        // members removes those primary members and the system.
        [Fact]
        public void Occurrences_added_to_a_system_become_primary_members_and_go_with_it()
        {
            var pump = services.Save(new global::Domain.System { ProjectId = "1", Name = "Pump loop" });
            var other = services.Save(new global::Domain.System { ProjectId = "1", Name = "Other loop" });
            var first = new Occurrence { ProjectId = "1", Quantity = 1 };
            var second = new Occurrence { ProjectId = "1", Quantity = 2 };
            var adder = services.Get<IAddOccurrencesToSystemService>();

            Assert.True(adder.AddOccurrencesToSystem(pump, new[] { first, second }));
            Assert.True(adder.AddOccurrencesToSystem(other, new[] { second }));

            Assert.False(first.IsNew);
            Assert.Equal(2L, services.Scalar($"SELECT count(*) FROM primary_system WHERE system_id = {pump.Id}"));
            Assert.Equal(0L, services.Scalar($"SELECT count(*) FROM primary_system WHERE system_id = {other.Id}"));

            Assert.True(services.Get<IDeleteSystemService>().DeleteSystemsAndMembers(new[] { pump }));
            Assert.Equal(0L, services.Scalar("SELECT count(*) FROM occurrence"));
            Assert.Equal(1L, services.Scalar("SELECT count(*) FROM system"));
        }
    

        // Deleting items removes their room occurrences first, then the items; other items
        // and their occurrences stay.
        [Fact]
        public void Deleting_items_removes_their_occurrences_and_them_only()
        {
            var chair = services.Save(new Article { Name = "Chair" });
            var desk = services.Save(new Article { Name = "Desk" });
            services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 4 });
            services.Save(new Occurrence { ProjectId = "1", ArticleId = desk.Id, Quantity = 1 });
            var items = services.Get<IArticleServices>();

            Assert.True(items.DeleteRoomOccurrencesForArticles(new[] { chair.Id }));
            Assert.True(items.DeleteArticles(new[] { chair.Id }));

            Assert.Equal("Desk", services.Scalar("SELECT string_agg(name, ',') FROM article"));
            Assert.Equal(1L, services.Scalar($"SELECT count(*) FROM occurrence WHERE article_id = {desk.Id}"));
            Assert.Equal(0L, services.Scalar($"SELECT count(*) FROM occurrence WHERE article_id = {chair.Id}"));
        }
    

        // Copying items gives new items with the same values and specification, in the order
        // asked; a level's items are renumbered 1, 2, 3... in their present order.
        [Fact]
        public void Copied_items_keep_their_specification_and_levels_renumber_their_items()
        {
            var level = services.Save(new ArticleLevel { Number = "1", Name = "Furniture" });
            var chair = services.Save(new Article { Name = "Chair", ArticleLevelId = level.Id });
            var desk = services.Save(new Article { Name = "Desk", ArticleLevelId = level.Id });
            services.Run($"INSERT INTO article_data (article_id, flag_no, field_no, text_data) VALUES ({chair.Id}, '1', '1', 'Oak')");
            var items = services.Get<IArticleServices>();

            var copies = items.Copy(new[] { chair.Id }).ToList();

            Assert.Single(copies);
            Assert.Equal("Chair", services.Scalar($"SELECT name FROM article WHERE article_id = {copies[0]}"));
            Assert.Equal("Oak", services.Scalar($"SELECT text_data FROM article_data WHERE article_id = {copies[0]}"));
            Assert.Empty(items.Copy(new int[0]));

            Assert.True(services.Get<ArticleLevelService>().RenumberArticles(level));
            Assert.Equal("1,2,3", services.Scalar($"SELECT string_agg(no, ',' ORDER BY no) FROM article WHERE level_id = {level.Id}"));
        }

        // A session log to a change list. Start puts the list and the note where the log
        // triggers of this database session read them, and marks the session; a second start
        // fails while one is running; Stop ends it.
        [Fact]
        public void A_session_logs_to_one_change_list_between_start_and_stop()
        {
            var changeList = services.Save(new ChangeList { Name = "Tender revision" });
            var state = new SessionState();
            var changeLists = services.Get<IChangeListService>();

            Assert.True(changeLists.Start(changeList, "moved chairs", state));
            Assert.True(state.IsLoggingStarted);
            Assert.Equal(changeList.Id, services.Scalar("SELECT id FROM log_to_change_list"));
            Assert.Equal("moved chairs", services.Scalar("SELECT log_note FROM log_to_change_list"));
            Assert.False(changeLists.Start(changeList, "again", new SessionState()));

            Assert.True(changeLists.Stop(state));
            Assert.False(state.IsLoggingStarted);
            Assert.Equal(0L, services.Scalar("SELECT count(*) FROM pg_tables WHERE tablename = 'log_to_change_list'"));
        }

        // A room gets a data sheet of its own, which leaves its template; deleting the sheet
        // removes its values and leaves the room without one.
        [Fact]
        public void A_room_gets_its_own_data_sheet_and_loses_it_with_its_values()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var room = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            services.Run($"UPDATE room SET rfp_type = 2, rfp_standard_room = 9 WHERE id = {room.Id}; INSERT INTO rfp_values (id, flag_no, text_data) VALUES ({room.Id}, '10', 'oak');");
            var sheets = services.Get<IRoomRDSService>();

            Assert.True(sheets.CreateUniqueRDS(new[] { room }));
            Assert.Equal(RDSStatus.Unique, room.RdsType);
            Assert.Equal(1, services.Scalar($"SELECT rfp_type FROM room WHERE id = {room.Id}"));
            Assert.True(sheets.CanCopyPartsTo(room));

            Assert.True(sheets.DeleteRDS(new[] { room }));
            Assert.Equal(RDSStatus.NoRds, room.RdsType);
            Assert.False(sheets.CanCopyPartsTo(room));
            Assert.Equal(0L, services.Scalar($"SELECT count(*) FROM rfp_values WHERE id = {room.Id}"));
        }

        // Copying chosen data-sheet fields to other rooms: the chosen field's value replaces the
        // target's (its other fields stay), the target owns its sheet then, and the logical field the
        // copied field names in disabled_by gets its row there.
        [Fact]
        public void Chosen_data_sheet_fields_are_copied_onto_other_rooms()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var office = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var meeting = services.Save(new Room { RoomLevelId = level.Id, Number = "102", Name = "Meeting" });
            services.Run("INSERT INTO rfp_field (flag_no, group_no, group_element_no, field_no, type, disabled_by) VALUES ('1', '1', '1', '9', 'l', NULL), ('1', '1', '2', '1', 'c', ARRAY['9', '1', '1']), ('1', '1', '2', '2', 'c', NULL);" +
                         $"UPDATE room SET rfp_type = 1 WHERE id IN ({office.Id}, {meeting.Id});" +
                         $"INSERT INTO rfp_values (id, flag_no, group_no, group_element_no, field_no, text_data) VALUES ({office.Id}, '1', '1', '2', '1', 'oak'), ({office.Id}, '1', '1', '2', '2', 'red'), ({meeting.Id}, '1', '1', '2', '1', 'pine'), ({meeting.Id}, '1', '1', '2', '2', 'blue')");
            string Value(Room room, string field) => (string)services.Scalar($"SELECT text_data FROM rfp_values WHERE id = {room.Id} AND field_no = '{field}' AND group_element_no = '2'");

            Assert.True(services.Get<IRoomRDSService>().CopyRDSParts(office, new[] { new RDSData { FlagNo = "1", GroupNo = "1", GroupElementNo = "2", FieldNo = "1" } }, new[] { meeting }));

            Assert.Equal("oak", Value(meeting, "1"));
            Assert.Equal("blue", Value(meeting, "2"));
            Assert.Equal(true, services.Scalar($"SELECT logical_data FROM rfp_values WHERE id = {meeting.Id} AND field_no = '9'"));
            Assert.Equal(RDSStatus.Unique, meeting.RdsType);
        }

        // Deliveries: a received unit's status is read by its stored name.
        [Fact]
        public void A_deliverys_status_is_read_by_its_name()
        {
            services.Run("INSERT INTO consignation_equipment_status_option (status, position) VALUES ('Received', 1); INSERT INTO consignation_view (individual_id, occurrence_id, status) VALUES (1, 2, 'Received')");

            var delivery = services.Get<IDbItemBuilder<DeliveryOccurrence>>().Including(d => d.Status).Get().Single();

            Assert.Equal("Received", delivery.Status.Name);
        }

        // The existing equipment reused for an occurrence is the equipment registered for
        // the same item, room and quantity row; an occurrence without a quantity row has none.
        [Fact]
        public void Existing_equipment_is_found_for_the_item_room_and_quantity_of_an_occurrence()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var room = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var chair = services.Save(new Article { Name = "Chair" });
            var saved = services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 2 });
            services.Run($"UPDATE occurrence SET room_id = {room.Id}, quantity_id = 5 WHERE occurrence_id = {saved.Id}");
            services.Save(new ExistingEquipment { ProjectId = "1", Article = chair, Room = room, QuantityId = 5, Name = "Old chair" });
            services.Save(new ExistingEquipment { ProjectId = "1", Article = chair, Room = room, QuantityId = 6, Name = "Other chair" });
            var occurrence = services.Get<IDbItemBuilder<Occurrence>>().GetItem(saved.Id);
            var reuse = services.Get<IExistingEquipmentService>();

            var found = reuse.GetExistingEquipmentForOccurrence(occurrence).ToList();

            Assert.Equal(new[] { "Old chair" }, found.Select(e => e.Name));
            Assert.Equal("Office", found[0].Room.Name);
            Assert.Empty(reuse.GetExistingEquipmentForOccurrence(new Occurrence { ArticleId = chair.Id }));
        }

        // Occurrence rules (OccurrencePermissionService, the occurrence panes' read-only check): a counted existing quantity
        // is fixed; a tender lock fixes the quantities but leaves the name; an occurrence in a room without its
        // quantity row, or one the user may only read, is fixed altogether; no definition is never editable.
        [Fact]
        public void An_occurrences_values_are_editable_only_as_its_state_allows()
        {
            var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>()), null);
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var room = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var chair = services.Save(new Article { Name = "Chair" });
            Occurrence Stored(string state)
            {
                var saved = services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 2 });
                services.Run($"UPDATE occurrence SET room_id = {room.Id}, quantity_id = 1, occurrence_permission = 1 WHERE occurrence_id = {saved.Id}; " +
                             $"UPDATE occurrence SET {state} WHERE occurrence_id = {saved.Id}");
                return services.Get<IDbItemBuilder<Occurrence>>().GetItem(saved.Id);
            }
            var free = Stored("tender_locked = false");
            var counted = Stored("real_existing_quantity = 2");
            var tendered = Stored("tender_locked = true");
            var unquantified = Stored("quantity_id = NULL");
            var readOnly = Stored("occurrence_permission = 3");
            var rules = services.Get<IOccurrencePermissionService>();
            var mapper = services.Get<IDbItemMapper<Occurrence>>();
            var quantity = mapper.GetProperty(o => o.Quantity);
            var existing = mapper.GetProperty(o => o.ExistingQuantity);
            var name = mapper.GetProperty(o => o.Name);

            Assert.True(rules.IsPropertyReadOnly(free, null, user));
            Assert.False(rules.IsPropertyReadOnly(free, quantity, user));
            Assert.False(rules.IsPropertyReadOnly(free, existing, user));
            Assert.True(rules.IsPropertyReadOnly(counted, existing, user));
            Assert.False(rules.IsPropertyReadOnly(counted, quantity, user));
            Assert.True(rules.IsPropertyReadOnly(tendered, quantity, user));
            Assert.False(rules.IsPropertyReadOnly(tendered, name, user));
            Assert.True(rules.IsPropertyReadOnly(unquantified, name, user));
            Assert.True(rules.IsPropertyReadOnly(readOnly, quantity, user));
            Assert.True(rules.IsPropertyReadOnly(readOnly, name, user));
        }

        // The add-ins' attribute configurations: a configuration limited to some identifiers and its data-sheet
        // element are stored and read back through 046's mappers.
        [Fact]
        public void An_attribute_configuration_and_its_elements_are_stored_and_read_back()
        {
            var configuration = services.Save(new global::Integration.Concepts.Configurations.AttributeConfiguration
            {
                Name = "Rooms", Type = "room", DbApplicableTo = new[] { "Revit", "Rooms" }, AvailableToUsers = true
            });
            services.Save(new global::Integration.Concepts.Configurations.AttributeConfigurationRdsElement
            {
                Configuration = configuration.Id, GaltenixAttributeId = "rfp_10_1", DbDirection = 2, ExternalAttributeId = "Finish"
            });

            var read = services.Get<IDbItemBuilder<global::Integration.Concepts.Configurations.AttributeConfiguration>>().GetItem(configuration.Id);
            var element = services.Get<IDbItemBuilder<global::Integration.Concepts.Configurations.AttributeConfigurationRdsElement>>().GetItems(DbFilter.Empty).Single();

            Assert.Equal(new[] { "Revit", "Rooms" }, read.DbApplicableTo);
            Assert.Equal((configuration.Id, "rfp_10_1", "Finish"), (element.Configuration, element.GaltenixAttributeId, element.ExternalAttributeId));
            Assert.Equal(global::Integration.Concepts.AttributeConfigurationElementDirection.ToGaltenix, element.Direction);
        }

        // Images uploaded for a room keep their data and come back in upload order; a room
        // whose data sheet comes from a template also shows the template's images, read-only.
        [Fact]
        public void Room_images_are_stored_in_order_and_a_templated_room_shows_its_templates_images()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var room = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var images = ImageServiceResolver.Instance.GetServiceFor(typeof(Room), services.Get<IDbItemBuilderFactory>());
            var executer = services.Get<global::Infrastructure.Data.ISqlExecuter>();

            var first = images.UploadNewImageRaw(new byte[] { 1, 2 }, room, executer);
            var second = images.UploadNewImageRaw(new byte[] { 3 }, room, executer);

            Assert.Equal(new byte[] { 3 }, images.SelectImageData(second.Id, executer));
            Assert.Equal(new[] { first.Id, second.Id }, images.GetImagesMetadataByEntity(room, executer, true).Select(i => i.Id));

            services.Run($"UPDATE room SET rfp_type = 2, rfp_standard_room = 7 WHERE id = {room.Id}; INSERT INTO standard_room_image (room_id, position) VALUES (7, 1);");
            var shown = images.GetImagesMetadataByEntity(room, executer, true);

            Assert.Equal(new[] { false, false, true }, shown.Select(i => i.IsReadOnly));
        }

        // Room groups (the room list's group type filter): a room is in a group type through a
        // group of its own, or through its template's when its data sheet comes from the template;
        // a template group written by name (as the VO windows write it) counts like one written by id.
        [Fact]
        public void A_group_types_rooms_are_grouped_themselves_or_through_their_data_sheets_template()
        {
            var level = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var office = services.Save(new Room { RoomLevelId = level.Id, Number = "101", Name = "Office" });
            var store = services.Save(new Room { RoomLevelId = level.Id, Number = "102", Name = "Store" });
            var hall = services.Save(new Room { RoomLevelId = level.Id, Number = "103", Name = "Hall" });
            var fire = services.Save(new RoomGroupType { Name = "Fire zones" });
            var zone = services.Save(new RoomGroup { Name = "A", GroupType = fire });
            services.Run($"INSERT INTO zone_room_map (room, zone_type_id, zone_id, source) VALUES ({office.Id}, {fire.Id}, {zone.Id}, 'u');" +
                "INSERT INTO zone_std_room_map (room, zone_type, zone) VALUES (7, 'Fire zones', 'A');" +
                $"UPDATE room SET rfp_type = 2, rfp_standard_room = 7 WHERE id = {store.Id}; UPDATE room SET rfp_type = 1, rfp_standard_room = 7 WHERE id = {hall.Id};");

            var rooms = services.Get<IDbItemBuilder<Room>>().Filter(RoomFilters.FilterByRoomGroupType("1", fire.Id)).Get();

            Assert.Equal(new[] { "Office", "Store" }, rooms.Select(r => r.Name).OrderBy(n => n));
        }

        // Home view: the project's room levels as a tree, each with the count and the programmed
        // and designed net area of the rooms (not deleted) on it and on the levels below it; the
        // project's figures count the same rooms and the items.
        [Fact]
        public void The_home_views_area_tree_sums_the_rooms_of_each_level_and_the_levels_below()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            var floor = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor", ParentId = building.Id });
            services.Save(new RoomLevel { ProjectId = "2", Number = "1", Name = "Elsewhere" });
            var hall = services.Save(new Room { RoomLevelId = building.Id, Number = "001", Name = "Hall" });
            var office = services.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
            var store = services.Save(new Room { RoomLevelId = floor.Id, Number = "102", Name = "Store" });
            services.Run($"UPDATE room SET programmed_sqm = 5, actual_sqm = 6 WHERE id = {hall.Id}; UPDATE room SET programmed_sqm = 20, actual_sqm = 18 WHERE id = {office.Id};" +
                $"UPDATE room SET programmed_sqm = 100, deleted = true WHERE id = {store.Id};");
            services.Kernel.Bind<IUserPermission>().ToConstant(new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>()), null));

            services.Save(new Article { Name = "Chair" });
            var reports = services.Get<global::Domain.Services.Reports.ISummaryReports>();

            var root = reports.AreaByFunction().Single();
            var figures = reports.ProjectSummaryValues().ToDictionary(f => f.Key, f => f.Value);

            Assert.Equal(("Building", 2, 25m, 24m), (root.Name, root.NumberOfRooms, root.ProgrammedSumOfArea, root.ActualSumOfArea));
            var child = root.Children.Single();
            Assert.Equal(("Floor", 1, 20m, 18m), (child.Name, child.NumberOfRooms, child.ProgrammedSumOfArea, child.ActualSumOfArea));
            Assert.Equal(2m, figures["LANG_WEB_SUMMARY_ROOM_COUNT"]);
            Assert.Equal(25m, figures["LANG_PROGRAMMED_AREAS_COLON_NET_AREA"]);
            Assert.Equal(1m, figures["LANG_WEB_SUMMARY_ARTICLE_COUNT"]);
        }

        // Home view's status summaries: a room on a root level that has sublevels counts once for its data
        // sheet's status and once among the rooms without an item list.
        [Fact]
        public void The_status_summaries_count_a_room_on_a_root_level_with_sublevels_once()
        {
            var building = services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Building" });
            services.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor", ParentId = building.Id });
            services.Save(new RoomLevel { ProjectId = "1", Number = "2", Name = "Roof", ParentId = building.Id });
            var hall = services.Save(new Room { RoomLevelId = building.Id, Number = "001", Name = "Hall" });
            services.Run($"UPDATE room SET rfp_type = 1 WHERE id = {hall.Id}; INSERT INTO equipment_list_type (name, position) VALUES ('FF&E', 1);");
            services.Kernel.Bind<IUserPermission>().ToConstant(new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>()), null));
            var reports = services.Get<global::Domain.Services.Reports.ISummaryReports>();

            Assert.Equal(1, reports.GetRdsStatusSummary().Single(s => s.Status == EquipmentStatus.Unique).NumberOfRooms);
            Assert.Equal(1, reports.GetEquipmentListUsageStatus().Single(s => s.Status == EquipmentStatus.NotCreated).NumberOfRooms);
        }

        // Room template finishes (062 SwapArticleContextMenuItem): a template occurrence's item is offered its
        // parent and child items to swap to.
        [Fact]
        public void A_template_occurrences_item_is_offered_its_parent_to_swap_to()
        {
            var table = services.Save(new Article { Name = "Table" });
            var leg = services.Save(new Article { Name = "Leg" });
            services.Run($"INSERT INTO article_sub_article (parent_id, sub_id) VALUES ({table.Id}, {leg.Id}); UPDATE article SET article_func_no = name");
            var item = services.Get<IDbItemBuilder<Article>>().GetItem(leg.Id);

            var suggestions = services.Get<IArticleSwapper>().GetSuggestions(new AbstractOccurrence[] { new TemplateOccurrence { Article = item } });

            Assert.Equal(new[] { "Table" }, suggestions.Select(a => a.Name));
        }

        // IFC sync and import: storing an occurrence's IFC GUIDs replaces the ones it had, and a
        // GUID another occurrence held moves to the one it is stored for (one occurrence per GUID).
        [Fact]
        public void Stored_ifc_guids_replace_an_occurrences_guids_and_a_guid_moves_to_its_new_occurrence()
        {
            var guids = services.Get<IOccurrenceIfcGuidPersister>();

            guids.StoreInDb(1, new[] { "2O2Fr$t4X7Zf8NOew3FLOH", "0a" });
            guids.StoreInDb(2, new[] { "0a" });
            guids.StoreInDb(1, new[] { "2O2Fr$t4X7Zf8NOew3FLOH", "1b" });

            Assert.Equal("1:1b,1:2O2Fr$t4X7Zf8NOew3FLOH,2:0a",
                services.Scalar("SELECT string_agg(occurrence_id || ':' || ifc_guid, ',' ORDER BY occurrence_id, ifc_guid) FROM occurrence_guid"));
        }

        // System browser: the system components under an item level are the occurrences that
        // lead a system and whose item is on that level or one below it.
        [Fact]
        public void The_system_components_of_an_item_level_include_its_sublevels_and_only_components()
        {
            var furniture = services.Save(new ArticleLevel { Number = "1", Name = "Furniture" });
            var chairs = services.Save(new ArticleLevel { Number = "1", Name = "Chairs", ParentId = furniture.Id });
            var lamps = services.Save(new ArticleLevel { Number = "2", Name = "Lamps" });
            var chair = services.Save(new Article { Name = "Chair", ArticleLevelId = chairs.Id });
            var lamp = services.Save(new Article { Name = "Lamp", ArticleLevelId = lamps.Id });
            var component = services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 1 });
            services.Save(new Occurrence { ProjectId = "1", ArticleId = chair.Id, Quantity = 3 });
            var lampComponent = services.Save(new Occurrence { ProjectId = "1", ArticleId = lamp.Id, Quantity = 1 });
            services.Run($"INSERT INTO system (name, project_id, base_occurrence_id) VALUES ('Seating', '1', {component.Id}), ('Light', '1', {lampComponent.Id})");
            var occurrences = services.Get<IDbItemBuilder<Occurrence>>();

            Assert.Equal(new[] { component.Id }, occurrences.Filter(furniture.SystemComponentsFilter).Get().Select(o => o.Id));
            Assert.Equal(new[] { lampComponent.Id }, occurrences.Filter(lamps.SystemComponentsFilter).Get().Select(o => o.Id));
        }

        // Export rules: a user may run an export when he may read every data source's type (rooms
        // need room rights, occurrences room and equipment rights; a type without a rule counts for
        // nothing, so an export of only such types is refused); the author, an administrator, or
        // anyone while the export is new may edit it.
        [Fact]
        public void Running_an_export_needs_read_rights_on_its_sources_and_editing_it_authorship_or_admin()
        {
            var reader = new UserDataReader(services.Get<global::Infrastructure.Data.ISqlExecuter>());
            User NewUser(string name, int adm, int room, int equipment) =>
                new User(name, adm, room, equipment, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(), reader, null);
            ExcelExport Export(string author, params string[] types) => new ExcelExport
            {
                IsNew = false,
                CreatedBy = new GaltenixUser { Username = author },
                Pages = new[] { new ExcelExportPage { DataSources = types.Select(t => new ExcelExportDataSource { TargetTypeName = t }).ToList() } }
            };
            var permissions = new ExportPermissionService();
            var planner = NewUser("planner", 3, 1, 4);
            var admin = NewUser("admin", 1, 1, 1);

            Assert.True(permissions.CanUserRunTypesInExport(Export("planner", "Room", "RoomLevel"), planner));
            Assert.False(permissions.CanUserRunTypesInExport(Export("planner", "Room", "Occurrence"), planner));
            Assert.True(permissions.CanUserRunTypesInExport(Export("admin", "Occurrence"), admin));
            Assert.False(permissions.CanUserRunTypesInExport(Export("admin", "NoSuchType"), admin));

            var adminsExport = Export("admin", "Room");
            Assert.False(permissions.CanEditExport(adminsExport, planner, planner));
            Assert.True(permissions.CanEditExport(Export("planner", "Room"), planner, planner));
            Assert.True(permissions.CanEditExport(Export("planner", "Room"), admin, admin));
            adminsExport.IsNew = true;
            Assert.True(permissions.CanEditExport(adminsExport, planner, planner));
        }

        // Promoting an occurrence in a system that has a lead component: the previous lead is saved
        // with this system as its primary system.
        [Fact]
        public void Promoting_saves_the_previous_lead_with_its_primary_system()
        {
            var system = new global::Domain.System { Id = 7 };
            var oldLead = new Occurrence { Id = 1, MemberOfSystems = new List<global::Domain.System>() };
            var newLead = new Occurrence { Id = 2, MemberOfSystems = new List<global::Domain.System> { system } };
            system.SystemComponent = oldLead;
            var primary = new PrimaryRecorder();
            var occurrences = new SavedRecorder<Occurrence>(o => o == oldLead && primary.Set.Contains(o));

            Assert.True(new PromoteToSystemComponentService(new SavedRecorder<global::Domain.System>(s => false), occurrences, primary).Promote(newLead, system));
            Assert.Same(newLead, system.SystemComponent);
            Assert.True(occurrences.SawWanted);
        }

        private sealed class PrimaryRecorder : IPrimarySystemService
        {
            public readonly List<Occurrence> Set = new List<Occurrence>();
            public bool SetPrimarySystem(Occurrence occurrence, global::Domain.System system) { Set.Add(occurrence); return true; }
        }

        private sealed class SavedRecorder<T> : IDbItemPersister<T> where T : DbParametricItem
        {
            private readonly System.Func<T, bool> wanted;
            public bool SawWanted;
            public SavedRecorder(System.Func<T, bool> wanted) { this.wanted = wanted; }
            public bool Delete(T item) => true;
            public bool Save(IEnumerable<T> items) => true;
            public bool Save(T item) { SawWanted |= wanted(item); return true; }
        }

        private sealed class SessionState : IChangeListServiceState
        {
            public bool IsLoggingStarted { get; set; }
        }
    }
}
