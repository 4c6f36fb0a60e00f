/*
 * Creates a room on the selected room level from a template the user picks in a dialog. Before the
 * dialog opens, the level must exist and must have no sub-levels; otherwise a message explains why
 * nothing happens. The new room goes through the scope's add pipeline, which saves it and assigns
 * its templates through the service. Only on success does focus move to the room list and the new
 * room become selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Rooms.RoomList;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CreateRoomFromTemplateCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomLevelService roomLevelService;
        private readonly IMessageBoxService messageBoxService;
        private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;
        private readonly ICreateFromTemplateService service;

        public CreateRoomFromTemplateCommand(
            Mediator scope, 
            IUserPermission userPermission,
            IRoomLevelService roomLevelService,
            IMessageBoxService messageBoxService,
            Lazy<ICommonRoomTemplateDialogs> dialogService, 
            ICreateFromTemplateService service)
            : base(scope)
        {
            this.messageBoxService = messageBoxService;
            this.dialogService = dialogService;
            this.service = service;
            this.userPermission = userPermission;
            this.roomLevelService = roomLevelService;

            // Both selections are watched so the command's enabled state is refreshed when the
            // user picks a level or room.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_ROOM_FROM_TEMPLATE"); }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission) };
        }

        protected override void ExecuteCore(object parameter)
        {
            // Only the first selected level is used when several are selected.
            var selectedLevel = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            if (selectedLevel == null)
            {
                messageBoxService.Inform(Language.GetLang("LANG_SELECT_ROOM_FUNCTION_LEVEL"), Language.GetLang("LANG_ADD_ROOM"));
                return;
            }
            // Rooms can only be added to leaf levels; a level with child levels stops the command
            // with a message.
            if (roomLevelService.HasChildrenLevels(selectedLevel))
            {
                messageBoxService.Inform(Language.GetLang("LANG_UNABLE_TO_ADD_ROOM_LEVEL_HAS_SUB_LEVELS"), Language.GetLang("LANG_ADD_ROOM"));
                return;
            }

            var parameters = new SelectRoomTemplateDialogConfiguration();
            var template = dialogService.Value.SelectRoomTemplate(parameters);
            // A null template from the dialog ends the command with no change.
            if (template == null)
            {
                return;
            }

            // The room is only built here. Saving happens inside the Add pipeline through
            // SaveAndAssignTemplates, which also receives the chosen template.
            var entity = service.Create(template, selectedLevel);
            var entities = new List<Room> { entity };
            // Focus and selection change only when Execute reports success, so a failed save
            // leaves the current view as it was.
            if (Scope.For<Room>().Add.Execute(entities, e => service.SaveAndAssignTemplates(e, template)))
            {
                Scope.Focus.Set<RoomListViewModel, Room>();
                Scope.For<Room>().Selection.Set(entity);
            }
        }
    }
}
