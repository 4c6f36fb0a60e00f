/*
 * Restores deleted rooms. The command is enabled only when every selected room is marked deleted.
 * It asks for confirmation, naming a single room or giving the count, and then runs the
 * reactivation service on each room through the room edit action. Availability is refreshed both
 * on selection changes and on room item changes, so it follows edits to the Deleted flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace Desktop.Rooms.Commands
{
    public class ReactivateRoomCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;
        private readonly IRoomReactivationService reactivationService;

        public ReactivateRoomCommand(Mediator scope, IUserPermission userPermission, IMessageBoxService messageBoxService, IRoomReactivationService reactivationService)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.reactivationService = reactivationService;

            RefreshCanExecuteWhenSelectionChange<Room>();
            RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title => Language.GetLang("LANG_REACTIVATE_ROOM");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastWriteRoomPermission(userPermission) };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Room>().Selection.Get();
            if (selection.Any())
            {
                // A mix of deleted and active rooms disables the command, and so does an empty
                // selection.
                return selection.All(room => room.Deleted);
            }

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Filters for deleted rooms again at run time; if none remain, it returns without
            // showing a message.
            IList<Room> selectedRooms = Scope.For<Room>().Selection.Get().Where(room => room.Deleted).ToList();
            if (!selectedRooms.Any())
            {
                return;
            }

            string text;
            // One room is named by its number and name, while several are counted: three rooms
            // give the confirmation text, then 3, then the rooms text.
            if (selectedRooms.Count == 1)
            {
                var room = selectedRooms.First();
                text = Language.GetLang("LANG_CONFIRM_REACTIVATION") + " " + room.RoomFunctionNumber + " - " + room.Name + "?";
            }
            else
            {
                text = $"{Language.GetLang("LANG_CONFIRM_REACTIVATION")} {selectedRooms.Count} {Language.GetLang("LANG_ROOMS")}?";
            }

            // Only an explicit No cancels the reactivation.
            if (messageBoxService.Show(text, Language.GetLang("LANG_REACTIVATE_ROOM"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                return;
            }

            // The edit action applies the reactivation service to each room in the list.
            Scope.For<Room>().Edit.Execute(selectedRooms, r => reactivationService.ReactivateRoom(r));
        }
    }
}
