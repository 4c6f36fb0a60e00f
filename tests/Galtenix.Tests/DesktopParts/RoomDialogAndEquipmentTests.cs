using System.Collections.Generic;
using System.Linq;
using Desktop.Rooms.Commands;
using Desktop.Rooms.RoomDialog;
using Desktop.Rooms.RoomSearchDialog;
using Domain;
using Galtenix.Tests.Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class RoomDialogAndEquipmentTests
    {
        // The room dialog's next/previous buttons step through the rooms in scope; a refused
        // load (unsaved changes kept) leaves the current room, and the ends disable the buttons.
        [Fact]
        public void Room_dialog_steps_through_the_rooms_in_scope_and_stays_when_a_load_is_refused()
        {
            var loaded = new List<string>();
            var accept = true;
            var navigator = new NextPrevNavigatorHelper<string>(room => { loaded.Add(room); return accept; }, () => true);
            navigator.SetScope(new List<string> { "101", "102", "103" });
            navigator.SetCurrent("101");

            Assert.False(navigator.GoPrevCommand.CanExecute(null));
            navigator.GoNextCommand.Execute(null);
            navigator.GoNextCommand.Execute(null);
            Assert.Equal(new[] { "102", "103" }, loaded);
            Assert.False(navigator.GoNextCommand.CanExecute(null));

            accept = false;
            navigator.GoPrevCommand.Execute(null);
            navigator.GoPrevCommand.Execute(null);
            Assert.Equal(new[] { "102", "103", "102", "102" }, loaded);

            // a room outside the scope, or a dialog that may not move, offers neither direction
            navigator.SetCurrent("999");
            Assert.False(navigator.GoNextCommand.CanExecute(null) || navigator.GoPrevCommand.CanExecute(null));
            var locked = new NextPrevNavigatorHelper<string>(room => true, () => false);
            locked.SetScope(new List<string> { "101", "102" });
            locked.SetCurrent("101");
            Assert.False(locked.GoNextCommand.CanExecute(null));
        }

        // Which equipment lists a room has is read from room_equipment_type and kept for the rooms
        // last asked for; asking for another room, or clearing, reads the database again.
        [Fact]
        public void Room_equipment_lists_are_cached_for_the_rooms_last_asked_for()
        {
            using (var kernel = new DomainServiceKernel())
            {
                // EquipmentListType's mapper reads this map, which 012's schema still lacks (reported to domain).
                kernel.Run("CREATE TABLE IF NOT EXISTS equipment_list_type_responsibility_map (equipment_list_type_id integer, responsibility text);");
                kernel.Run("INSERT INTO equipment_list_type (id, name, position) VALUES (1, 'FF&E', 1), (2, 'Finishes', 2);" +
                           "INSERT INTO room (id, name) VALUES (10, 'Office'), (20, 'Lab');" +
                           "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 10, 1), (1, 20, 2);");
                var cache = new RoomEquipmentTypeCache(kernel.Get<IDbItemBuilder<RoomEquipmentType>>());

                Assert.True(cache.DoesRoomHaveGivenEquipmentList(10, 1));
                Assert.False(cache.DoesRoomHaveGivenEquipmentList(10, 2));

                kernel.Run("INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 10, 2);");
                Assert.False(cache.DoesRoomHaveGivenEquipmentList(10, 2));

                Assert.Equal(new[] { 2 }, cache.GetAllForRoom(20).Select(t => t.Id));
                Assert.True(cache.DoesRoomHaveGivenEquipmentList(10, 2));

                kernel.Run("DELETE FROM room_equipment_type WHERE room_id = 10 AND equipment_list_type_id = 1;");
                Assert.True(cache.DoesRoomHaveGivenEquipmentList(10, 1));
                cache.Clear();
                Assert.False(cache.DoesRoomHaveGivenEquipmentList(10, 1));
            }
        }

        // Copying items from or to rooms: the room dialog's tree offers, on each level, the rooms
        // that hold the chosen equipment list, less the room the copy starts from.
        [Fact]
        public void The_room_tree_for_an_equipment_list_offers_the_rooms_holding_it_less_the_room_to_ignore()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("INSERT INTO room (id, name, level) VALUES (10, 'Office', 1), (20, 'Lab', 1), (30, 'Store', 1), (40, 'Hall', 2);" +
                           "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 10, 1), (1, 20, 2), (1, 30, 1), (1, 40, 1);");
                var ffe = new EquipmentListType { Id = 1 };
                var ground = new RoomLevel { Id = 1 };
                var store = new Room { Id = 30 };

                var all = new RoomTreeOptions(ffe, kernel.Get<ISqlExecuter>(), kernel.Get<IProject>(), null, null, Maybe<Room>.Nothing).UpdateTreeOptions();
                Assert.Equal(new[] { 10, 30 }, all.LeavesFilterFunc(ground).Select(r => r.Id).OrderBy(id => id));

                var withoutStore = new RoomTreeOptions(ffe, kernel.Get<ISqlExecuter>(), kernel.Get<IProject>(), null, null, store).UpdateTreeOptions();
                Assert.Equal(new[] { 10 }, withoutStore.LeavesFilterFunc(ground).Select(r => r.Id));
            }
        }
        // Adding items to rooms: the add command is offered only while every selected live room
        // keeps its own list of that type or one derived from its template; a list the room takes
        // unchanged from its template, or no list at all, refuses it. Deleted rooms do not count.
        [Fact]
        public void Items_are_added_only_to_rooms_whose_list_is_their_own_or_derived()
        {
            using (var kernel = new DomainServiceKernel())
            {
                kernel.Run("CREATE TABLE IF NOT EXISTS equipment_list_type_responsibility_map (equipment_list_type_id integer, responsibility text);");
                var level = new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" };
                Assert.True(kernel.Get<global::Infrastructure.ORM.Persistence.IDbItemPersister<RoomLevel>>().Save(level));
                kernel.Run($"INSERT INTO room (id, name, level, deleted) VALUES (10, 'Office', {level.Id}, false), (20, 'Lab', {level.Id}, false), " +
                           $"(30, 'Store', {level.Id}, false), (40, 'Hall', {level.Id}, false), (50, 'Old store', {level.Id}, true);" +
                           "INSERT INTO room_equipment_type (type, room_id, equipment_list_type_id) VALUES (1, 10, 1), (3, 20, 1), (2, 30, 1), (2, 50, 1);");
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("rooms");
                var command = new CreateRoomOccurrenceCommand(scope, user, new EquipmentListType { Id = 1, Name = "FF&E" }, null, null, null,
                    new RoomEquipmentTypeCache(kernel.Get<IDbItemBuilder<RoomEquipmentType>>()));
                // Read as the room list reads them while deleted rooms are shown.
                var rooms = kernel.Get<IDbItemBuilder<Room>>();
                rooms.UseMapperDefaultFilter = false;
                Room Room(int id) => rooms.GetItem(id);

                scope.For<Room>().Selection.Set(new[] { Room(10), Room(20) });
                Assert.True(command.CanExecute(null));

                scope.For<Room>().Selection.Set(new[] { Room(10), Room(30) });
                Assert.False(command.CanExecute(null));

                scope.For<Room>().Selection.Set(new[] { Room(10), Room(40) });
                Assert.False(command.CanExecute(null));

                scope.For<Room>().Selection.Set(new[] { Room(10), Room(50) });
                Assert.True(command.CanExecute(null));

                scope.For<Room>().Selection.Set(new[] { Room(50) });
                Assert.False(command.CanExecute(null));
            }
        }

        // "Open room template" in a room's equipment list menu is told when the room selection
        // changes, as the other entries of that menu are, so its enabled state follows the rooms.
        [Fact]
        public void Open_equipment_list_template_is_refreshed_when_the_rooms_change()
        {
            var scope = new global::Frontend.Infrastructure.Notification.Mediator("rooms");
            var command = new OpenEquipmentListTemplateFromRoomCommand(scope, null, new EquipmentListType { Id = 1, Name = "FF&E" });
            var told = 0;
            command.CanExecuteChanged += (s, e) => told++;

            scope.For<Room>().Selection.Set(new[] { new Room() });

            Assert.True(told > 0);
        }

        // "Open data sheet" on an occurrence read without its room (only the room id) still hands
        // the dialog the occurrence's room, as "open equipment list" does.
        [Fact]
        public void Open_data_sheet_on_an_occurrence_read_without_its_room_asks_for_that_room()
        {
            using (var kernel = new DomainServiceKernel())
            {
                var floor = kernel.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
                var office = kernel.Save(new Room { RoomLevelId = floor.Id, Number = "101", Name = "Office" });
                var saved = kernel.Save(new Occurrence { ProjectId = "1", ArticleId = kernel.Save(new Article { Name = "Chair" }).Id, Quantity = 1 });
                kernel.Run($"UPDATE occurrence SET room_id = {office.Id} WHERE occurrence_id = {saved.Id}");
                var occurrence = kernel.Get<IDbItemBuilder<Occurrence>>().GetItem(saved.Id);
                Assert.Null(occurrence.Room);
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("occurrences");
                var command = new global::Desktop.Common.Occurrences.Commands.OpenRdsCommand(scope, user,
                    (DbItemBuilder<Occurrence>)kernel.Get<IDbItemBuilder<Occurrence>>(), (DbItemBuilder<TemplateOccurrence>)kernel.Get<IDbItemBuilder<TemplateOccurrence>>());
                scope.For<Occurrence>().Selection.Set(new[] { occurrence });
                scope.Focus.Set<RoomDialogAndEquipmentTests, Occurrence>();

                global::Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<global::Desktop.Common.Events.RequestRoomDialog<Room>>(OnRoomDialog);
                try
                {
                    command.Execute(null);
                }
                finally
                {
                    global::Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<global::Desktop.Common.Events.RequestRoomDialog<Room>>(this);
                }

                Assert.Equal(office.Id, requestedRoom?.Id);
            }
        }

        // A room link carries the open tab's name, which the room handler reads back (case aside).
        [Fact]
        public void A_room_link_names_the_data_sheet_and_equipment_list_tabs_as_the_room_handler_reads_them()
        {
            Assert.Equal(global::Desktop.Common.Uri.UriHandlerBase<Room>.RDS, global::Desktop.Common.Events.RoomDialogTabType.RDS.ToString().ToLowerInvariant());
            Assert.Equal(global::Desktop.Common.Uri.UriHandlerBase<Room>.EquipmentList, global::Desktop.Common.Events.RoomDialogTabType.EquipmentList.ToString().ToLowerInvariant());
        }

        private Room requestedRoom;

        private void OnRoomDialog(global::Desktop.Common.Events.RequestRoomDialog<Room> request) => requestedRoom = request.Room;
    }
}
