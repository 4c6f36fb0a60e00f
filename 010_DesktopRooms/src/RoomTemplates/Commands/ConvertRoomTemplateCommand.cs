/*
 * Converts the selected room templates to another template type that the user picks in a modal
 * dialog. The command is enabled whenever at least one template is selected. On confirmation, the
 * snapshot of the selection is passed to Edit.ExecuteMany with Convert as the edit action. Convert
 * calls the room template service once for the whole batch, reports the outcome in a message box,
 * and returns the service's result to ExecuteMany.
 */
namespace Desktop.Rooms.RoomTemplates.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Commands;
    using Domain;
    using Dialogs.ConvertRoomTemplate;
    using Frontend.WPF.Dialogs;
    using Frontend.Infrastructure.Notification;
    using Domain.Services.Rooms;
    using Frontend.WPF.Services;

    public class ConvertRoomTemplateCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;

        private readonly IDialogHelper dialogHelper;

        private readonly IRoomTemplateService service;

        private readonly IMessageBoxService messageBoxService;

        public ConvertRoomTemplateCommand(
            Mediator scope,
            IUserPermission userPermission,
            IDialogHelper dialogHelper,
            IRoomTemplateService service,
            IMessageBoxService messageBoxService)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.dialogHelper = dialogHelper;
            this.service = service;
            this.messageBoxService = messageBoxService;
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
        }

        public override string Title => Languages.Language.GetLang("LANG_CONVERT_TEMPLATE");

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<RoomTemplate>().Selection.Get().Any();
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // The selection is materialised before the dialog opens, so the batch converted is the
            // one selected when the command started.
            var selectedRoomTemplates = Scope.For<RoomTemplate>().Selection.Get().ToList();

            var dialogView = new ConvertRoomTemplateView();
            // The view model comes from the view's own DataContext. The cast throws if the view
            // supplies a different type.
            var viewModel = (ConvertRoomTemplateViewModel)dialogView.DataContext;

            var dialogResult = this.dialogHelper.ShowModal(dialogView, viewModel);
            // Cancelling the dialog leaves every template untouched.
            if (!dialogResult)
            {
                return;
            }

            // SelectedNewTemplateType is read from the dialog's view model when ExecuteMany
            // invokes the delegate.
            Scope.For<RoomTemplate>().Edit.ExecuteMany(
                selectedRoomTemplates,
                items => this.Convert(items, viewModel.SelectedNewTemplateType));
        }

        private bool Convert(IEnumerable<RoomTemplate> roomTemplates, IConversionTypeOption newType)
        {
            var anyFailedRoomTemplates = this.service.Convert(roomTemplates, newType);
            // A true result from the service leads to the informational message, and false leads
            // to the error message.
            if (anyFailedRoomTemplates)
            {
                // The text is count, localized phrase, then type label. For example, three
                // templates converted to a type labelled A give "3 <phrase> A".
                this.messageBoxService.Inform(string.Format("{0} {1} {2}", roomTemplates.Count(), Languages.Language.GetLang("LANG_SUCCESSFUL_CONVERT_TEMPLATE_INFO"), newType.Label), Languages.Language.GetLang("LANG_CONVERT_TEMPLATE"));
            }
            else
            {
                this.messageBoxService.Error(Languages.Language.GetLang("LANG_FAILED_CONVERT_TYPES_ERROR"));
            }

            // The service's boolean goes back unchanged as the ExecuteMany result.
            return anyFailedRoomTemplates;
        }
    }
}
