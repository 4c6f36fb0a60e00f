/*
 * Deletes the selected room group type or room group, depending on the mode the base class
 * reports. Both paths need a single selection of the matching type. Each asks for confirmation
 * with its own message, and then runs the scope's Delete pipeline, with the lazily resolved group
 * service doing the delete.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class DeleteRoomGroupGenericCommand : RoomGroupGenericCommandBase
    {
        private readonly Lazy<IRoomGroupService> roomGroupService;
        private readonly IUserPermission userPermission;

        public DeleteRoomGroupGenericCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IRoomGroupService> roomGroupService) : base(scope)
        {
            this.userPermission = userPermission;
            this.roomGroupService = roomGroupService;
        }

        /// <summary>
        /// The label follows the mode, with a generic delete text for any other mode.
        /// </summary>
        public override string Title
        {
            get
            {
                switch (GetCurrentMode())
                {
                    case Mode.GroupType:
                        return Language.GetLang("LANG_DELETE_ZONETYPE");
                    case Mode.Group:
                        return Language.GetLang("LANG_DELETE_ZONE");
                    default:
                        return Language.GetLang("LANG_DELETE");
                }
            }
        }

        /// <summary>
        /// Raising the Title change on each availability check keeps the caption in step with the
        /// mode. Deletion is offered in GroupType and Group mode, so a Root selection leaves the
        /// command disabled.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var mode = GetCurrentMode();

            OnPropertyChanged("Title");

            return mode == Mode.GroupType || mode == Mode.Group;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Any other mode does nothing, which matches CanExecuteCore.
            switch (GetCurrentMode())
            {
                case Mode.GroupType:
                    DeleteGroupType();
                    return;

                case Mode.Group:
                    DeleteRoomGroup();
                    return;
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }

        private void DeleteRoomGroup()
        {
            // When OnlyOrDefault gives null, the method returns before any prompt is shown.
            var roomGroup = Scope.For<RoomGroup>().Selection.Get().OnlyOrDefault();

            if (roomGroup == null)
            {
                return;
            }

            // The confirmation uses the current Title as its caption, and the group is deleted
            // only when the user agrees.
            var messageBoxService = new WpfUtilWrapper();
            if (messageBoxService.Confirm(
                Language.GetLang("LANG_CONFIRM_DELETE_ZONE"),
                Title))
            {
                Scope.For<RoomGroup>().Delete.Execute(new[] { roomGroup }, a => roomGroupService.Value.Delete(a));
            }
        }

        private void DeleteGroupType()
        {
            // A group type follows the same pattern: a single selection is required, and null ends
            // the method without a prompt.
            var roomGroupType = Scope.For<RoomGroupType>().Selection.Get().OnlyOrDefault();

            if (roomGroupType == null)
            {
                return;
            }

            var messageBoxService = new WpfUtilWrapper();
            // Only a confirmed prompt passes the type to the service Delete through the scope's
            // Delete pipeline.
            if (messageBoxService.Confirm(
                Language.GetLang("LANG_CONFIRM_DELETE_ZONE_TYPE"),
                Title))
            {
                Scope.For<RoomGroupType>().Delete.Execute(new[] { roomGroupType }, a => roomGroupService.Value.Delete(a));
            }
        }
    }
}
