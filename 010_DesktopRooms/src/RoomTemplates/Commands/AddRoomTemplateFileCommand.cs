/*
 * Command that attaches one document to the room templates currently selected. The scope and the
 * file services go to AddFileCommandBase in single-file mode. The command is enabled only while
 * the selection holds a template the user may edit. When it runs, it reads the current
 * RoomTemplate selection and hands it to the base class's AddFilesToSelection.
 */
namespace Desktop.Rooms.RoomTemplates.Commands
{
    using System;
    using System.Collections.Generic;

    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.DialogServices;
    using Desktop.Common.DialogServices.DialogConfigurations;
    using Desktop.Common.Files;

    using Domain;
    using Domain.Services.Files;

    using Frontend.Infrastructure.Notification;

    public class AddRoomTemplateFileCommand : AddFileCommandBase
    {
        private readonly IUserPermission userPermission;

        public AddRoomTemplateFileCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IGenericFileService> genericFileService,
            Lazy<IFileService> fileService)
            : base(scope, genericFileService, fileService, FileSelectionMode.Single)
        {
            this.userPermission = userPermission;
            // Re-runs CanExecute whenever the RoomTemplate selection changes. Without this, the
            // enabled state would keep the result computed for an earlier selection.
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
        }

        public override string Title => Languages.Language.GetLang("LANG_ADD_DOCUMENTS");

        protected override bool CanExecuteCore(object parameter)
        {
            // Editability is checked against the injected user permission, in addition to the
            // static minimum returned by GetMinimumPermissions.
            return HaveEditableSelection<RoomTemplate>(this.userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            AddFilesToRoomTemplates(Scope.For<RoomTemplate>().Selection.Get());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // The user needs at least write permission on rooms before the command is offered at
            // all.
            return new List<IStaticPermissionCheck>
                       {
                           new HasAtLeastWriteRoomPermission(this.userPermission)
                       };
        }

        /// <summary>
        /// Exactly one file can be chosen, because the base is built with
        /// FileSelectionMode.Single.
        /// </summary>
        private void AddFilesToRoomTemplates(IEnumerable<RoomTemplate> roomTemplates) => AddFilesToSelection(roomTemplates);
    }
}
