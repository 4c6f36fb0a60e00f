/*
 * Command that adds files to the room levels selected in the mediator scope, using the shared
 * file-adding base set up for single file selection. Availability is recomputed on each room level
 * selection change and needs an editable selection for the current user, while the static minimum
 * is write permission on rooms. Executing reads the selection at that moment and hands it to the
 * base routine.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Files;
using Frontend.Infrastructure.Notification;
using Domain;
using Domain.Services.Files;
using Languages;

namespace Desktop.Rooms.Commands
{

    public class AddRoomLevelFileCommand : AddFileCommandBase
    {
        private readonly IUserPermission userPermission;

        public AddRoomLevelFileCommand(Mediator scope, IUserPermission userPermission, System.Lazy<IGenericFileService> genericFileService, System.Lazy<IFileService> fileService)
            : base(scope, genericFileService, fileService, FileSelectionMode.Single)
        {
            this.userPermission = userPermission;
            // Without this subscription the enabled state would stay stale after the room level
            // selection changes.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HaveEditableSelection<RoomLevel>(userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            AddFilesToRoomLevels(Scope.For<RoomLevel>().Selection.Get());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission) };
        }

        private void AddFilesToRoomLevels(IEnumerable<RoomLevel> roomLevels)
        {
            AddFilesToSelection(roomLevels);
        }
    }
}
