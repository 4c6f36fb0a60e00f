/*
 * Copies the single selected room level under another room level or to the root of a project.
 * Execution captures the selected level and opens the copy-or-move dialog, which calls back with
 * the chosen target. The callback validates that target and runs the service copy inside the Add
 * action of the room level scope. When the target lies in the open project, it then focuses the
 * function tree, announces the new level and selects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Rooms.Navigation;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CopyRoomLevelCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IProject project;
        private readonly IRoomLevelService roomLevelService;
        private readonly ICopyOrMoveRoomLevelDialogService copyOrMoveOrMoveRoomLevelDialogService;
        private readonly IMessageBoxService messageBoxService;

        public CopyRoomLevelCommand(Mediator scope,
                                    IUserPermission userPermission,
                                    IProject project,
                                    IRoomLevelService roomLevelService,
                                    ICopyOrMoveRoomLevelDialogService copyOrMoveOrMoveRoomLevelDialogService,
                                    IMessageBoxService messageBoxService)
            : base(scope)
        {

            this.userPermission = userPermission;
            this.project = project;
            this.roomLevelService = roomLevelService;
            this.copyOrMoveOrMoveRoomLevelDialogService = copyOrMoveOrMoveRoomLevelDialogService;
            this.messageBoxService = messageBoxService;

            // Re-evaluates CanExecuteCore whenever the room level selection changes, so the
            // command's availability follows the one-item rule below.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY_ROOM_LEVEL"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled only for exactly one selected room level; with none or with several
            // selected, the command is off.
            return Scope.For<RoomLevel>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The source is read at click time and captured by the callback, so a selection change
            // while the dialog is open does not change what is copied.
            var roomLevelSource = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            Action<object> moveToRoomLevelAction = roomLevelTarget => CopyRoomLevel(roomLevelSource, roomLevelTarget);
            // The dialog passes the chosen target to the callback as an object, which is expected
            // to be a RoomLevel or a ProjectEntity.
            copyOrMoveOrMoveRoomLevelDialogService.ShowCopyOrMoveRoomLevelDialog(moveToRoomLevelAction);
        }

        private void CopyRoomLevel(RoomLevel roomLevelSource, object entityTarget)
        {
            // A null source or a null target ends the copy silently, without any message.
            if (roomLevelSource == null || entityTarget == null) return;

            var entityTargetRoomLevel = entityTarget as RoomLevel;
            var entityTargetProjectEntity = entityTarget as ProjectEntity;

            // A target that is neither a room level nor a project throws instead of showing a
            // message box.
            if (entityTargetRoomLevel == null && entityTargetProjectEntity == null)
                throw new ArgumentException(Language.GetLang("LANG_INVALID_OBJECT"));

            // Room level targets must hold no rooms and must not be the source itself; a target
            // with 3 rooms is refused before the Id comparison is even made.
            if (entityTargetRoomLevel != null)
            {
                if (entityTargetRoomLevel.Rooms.Count > 0)
                {
                    messageBoxService.Error(Language.GetLang("LANG_SELECTED_ROOM_LEVEL_HAS_ROOMS"));
                    return;
                }

                if (roomLevelSource.Id == entityTargetRoomLevel.Id)
                {
                    messageBoxService.Error(Language.GetLang("LANG_CANT_COPY_ROOMLEVEL_TO_ITSELF"));
                    return;
                }
            }

            // Checks whether the source's number is already taken where the copy would land,
            // either inside the target level or among the project's root levels; the RoomLevel
            // reading wins here and in each later ternary whenever both casts succeed.
            bool number = entityTargetRoomLevel != null
                ? roomLevelService.ExistsRoomLevelNumberInRoomLevel(roomLevelSource, entityTargetRoomLevel)
                : roomLevelService.ExistsRoomLevelNumberAsRootInProject(roomLevelSource, entityTargetProjectEntity);
            if (number)
            {
                messageBoxService.Error(Language.GetLang("LANG_ENTER_FUNCTION_NUMBER"));
                return;
            }

            // Placeholder until the delegate loads the stored copy; it is replaced only when the
            // target lies in the open project.
            var roomLevelCopied = new RoomLevel();
            // A level target gives its ProjectId, while a project target is itself the project, so
            // its Id is used; e.g. target project Id 7 with project.Id 3 means the copy is made
            // but not shown or selected here.
            var entityProjectId = entityTargetRoomLevel != null ? entityTargetRoomLevel.ProjectId : entityTargetProjectEntity.Id;

            // The delegate ignores the RoomLevel it is handed and returns true once the service
            // call has returned.
            Func<RoomLevel, bool> executeAction = delegate
            {
                var roomLevelId = entityTargetRoomLevel != null
                    ? roomLevelService.CopyRoomLevelIntoRoomLevel(roomLevelSource, entityTargetRoomLevel)
                    : roomLevelService.CopyRoomLevelIntoProject(roomLevelSource, entityTargetProjectEntity);

                if (entityProjectId == project.Id)
                {
                    // Reloads the copy by the Id the service returned, so the event and selection
                    // below work on the stored level.
                    roomLevelCopied = roomLevelService.Get(roomLevelId);
                }

                return true;
            };

            // The Add action receives a fresh empty RoomLevel together with the delegate; the view
            // updates below run only when it reports success.
            if (Scope.For<RoomLevel>().Add.Execute(new RoomLevel(), executeAction))
            {
                if (entityProjectId == project.Id)
                {
                    // Focus is set to the room function tree first, then the after-add event
                    // carries the copy, and finally the copy becomes the selection.
                    Scope.Focus.Set<RoomFunctionTreeViewModel, RoomLevel>();
                    Scope.For<RoomLevel>().Add.After.Fire(new List<RoomLevel> { roomLevelCopied });
                    Scope.For<RoomLevel>().Selection.Set(roomLevelCopied);
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Requires at least write permission on rooms.
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }
    }
}
