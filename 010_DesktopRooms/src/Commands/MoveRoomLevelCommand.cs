/*
 * Moves the single selected room level under another room level or to the root of a project. It
 * uses the same dialog callback and target checks as copying, but runs the service move inside the
 * Edit action of the room level scope. When the target lies in the open project, it focuses the
 * function tree, fires the after-edit event for the moved level and selects it.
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
    public class MoveRoomLevelCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IProject project;
        private readonly IRoomLevelService roomLevelService;
        private readonly ICopyOrMoveRoomLevelDialogService copyOrMoveOrMoveRoomLevelDialogService;
        private readonly IMessageBoxService messageBoxService;

        public MoveRoomLevelCommand(Mediator scope,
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

            // Re-evaluates CanExecuteCore whenever the room level selection changes.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_MOVE_ROOM_LEVEL"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled only for exactly one selected room level; none or several disable the
            // command.
            return Scope.For<RoomLevel>().Selection.Get().Count == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The source is read at click time and captured by the callback, so later selection
            // changes while the dialog is open do not alter what is moved.
            var roomLevelSource = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            Action<object> moveToRoomLevelAction = roomLevelTarget => MoveRoomLevel(roomLevelSource, roomLevelTarget);
            // The dialog calls back with the chosen target, which is expected to be a RoomLevel or
            // a ProjectEntity.
            copyOrMoveOrMoveRoomLevelDialogService.ShowCopyOrMoveRoomLevelDialog(moveToRoomLevelAction);
        }

        private void MoveRoomLevel(RoomLevel roomLevelSource, object entityTarget)
        {
            // A null source or a null target ends the move silently.
            if (roomLevelSource == null || entityTarget == null) return;

            var entityTargetRoomLevel = entityTarget as RoomLevel;
            var entityTargetProjectEntity = entityTarget as ProjectEntity;

            // A target of any other type throws rather than showing a message box.
            if (entityTargetRoomLevel == null && entityTargetProjectEntity == null)
                throw new ArgumentException(Language.GetLang("LANG_INVALID_OBJECT"));

            // A room level target with any rooms, or with the same Id as the source, is refused
            // with an error box.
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

            // Checks whether the source's number already exists inside the target level or among
            // the project's root levels; the RoomLevel reading takes precedence whenever both
            // casts succeed.
            bool number = entityTargetRoomLevel != null
                ? roomLevelService.ExistsRoomLevelNumberInRoomLevel(roomLevelSource, entityTargetRoomLevel)
                : roomLevelService.ExistsRoomLevelNumberAsRootInProject(roomLevelSource, entityTargetProjectEntity);
            if (number)
            {
                messageBoxService.Error(Language.GetLang("LANG_ENTER_FUNCTION_NUMBER"));
                return;
            }

            // A level target yields its ProjectId, and a project target yields its own Id; e.g. 7
            // against an open project Id of 3 skips the view updates below.
            var entityProjectId = entityTargetRoomLevel != null ? entityTargetRoomLevel.ProjectId : entityTargetProjectEntity.Id;

            // Unlike the copy, this delegate returns the service's result, so a false from the
            // move reaches the Edit action.
            Func<RoomLevel, bool> executeAction = delegate
            {
                return entityTargetRoomLevel != null
                    ? roomLevelService.MoveRoomLevelIntoRoomLevel(roomLevelSource, entityTargetRoomLevel)
                    : roomLevelService.MoveRoomLevelIntoProject(roomLevelSource, entityTargetProjectEntity);
            };

            // The Edit action receives a fresh empty RoomLevel and the delegate; the updates below
            // run only when it reports true.
            if (Scope.For<RoomLevel>().Edit.Execute(new RoomLevel(), executeAction))
            {
                if (entityProjectId == project.Id)
                {
                    Scope.Focus.Set<RoomFunctionTreeViewModel, RoomLevel>();
                    // No reload happens here: the same source instance captured at execution is
                    // announced as edited and then selected.
                    Scope.For<RoomLevel>().Edit.After.Fire(new List<RoomLevel> { roomLevelSource });
                    Scope.For<RoomLevel>().Selection.Set(roomLevelSource);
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
