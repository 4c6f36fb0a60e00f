/*
 * Imports or updates room levels from Excel in a modal window. Each execution builds a new window
 * titled like the command and a new view model from the injection factory. It initializes the
 * model and shows both modally. After execution, a ReloadRoomLevelsEvent is published on the
 * global messenger.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Rooms.Import;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Integration.Office.Import;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class RoomLevelImportCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IInjectionFactory<ImportRoomLevelFromExcelViewModel> importViewModelFactory;
        private readonly IDialogHelper dialogHelper;

        public RoomLevelImportCommand(Mediator scope,
                                      IUserPermission userPermission,
                                      IInjectionFactory<ImportRoomLevelFromExcelViewModel> importViewModelFactory,
                                      IDialogHelper dialogHelper)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.importViewModelFactory = importViewModelFactory;
            this.dialogHelper = dialogHelper;

            // Registered in the constructor, so the reload event is published after this command
            // executes.
            RegisterAfterExecuteHandler(o => FireRefreshRoomLevelsEvent());
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_IMPORT_OR_UPDATE_ROOM_LEVELS_FROM_EXCEL"); }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            // The window and view model are created on each execution; neither is kept in a field.
            var window = new ImportEntityFromExcelView { Title = Title };
            var viewModel = importViewModelFactory.Create();
            // Initialize runs before ShowModal pairs the view model with the window.
            viewModel.Initialize();
            dialogHelper.ShowModal(window, viewModel);
        }

        private void FireRefreshRoomLevelsEvent()
        {
            GlobalMessenger.Publish(new ReloadRoomLevelsEvent());
        }
    }
}
