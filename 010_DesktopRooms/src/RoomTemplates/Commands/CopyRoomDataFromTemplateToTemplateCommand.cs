/*
 * Copies room data from one room template, picked in a modal dialog, onto each room template
 * selected in the scope, and reports which copies succeeded and which failed. The command
 * re-evaluates its enabled state on focus and RoomTemplate selection changes. It is enabled only
 * with a focused, non-empty template selection and Write room rights. Execution shows the dialog
 * and asks for confirmation. It then runs the template service's copy inside the scope's edit
 * operation for each target, and shows one summary message at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CopyRoomDataFromTemplateToTemplateCommand:DesktopCommand
    {
        private readonly IUser user;
        private readonly GetMainWindow getMainWindow;
        private readonly IDialogHelper dialogHelper;
        private readonly IRoomTemplateService roomTemplateService;
        /// <summary>
        /// Factory that gives a fresh dialog view model on each execution; its SelectedRoomTemplate
        /// becomes the copy source.
        /// </summary>
        private readonly Func<SelectTemplateWithRoomDataDialogViewModel> getDialog;
        private readonly MessageBoxService messageBoxService;

        public CopyRoomDataFromTemplateToTemplateCommand(Mediator scope, IUser user,
            GetMainWindow getMainWindow, IDialogHelper dialogHelper, IRoomTemplateService roomTemplateService,
            Func<SelectTemplateWithRoomDataDialogViewModel> getDialog, MessageBoxService messageBoxService) : base(scope)
        {
            this.user = user;
            this.getMainWindow = getMainWindow;
            this.dialogHelper = dialogHelper;
            this.roomTemplateService = roomTemplateService;
            this.getDialog = getDialog;
            this.messageBoxService = messageBoxService;
            Title = Languages.Language.GetLang("LANG_COPY_ROOM_DATA_FROM_TEMPLATE");
            // These registrations make CanExecuteCore run again when focus moves or the
            // RoomTemplate selection changes.
            RefreshCanExecuteWhenFocusChange();
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
        }

        public override string Title { get; }

        /// <summary>
        /// The static check asks only for limited room permission; CanExecuteCore additionally
        /// requires Write rights through HasSufficientPermissions.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedRoomPermission(user)
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection() && HasSufficientPermissions();
        }

        protected override void ExecuteCore(object parameter)
        {
            var dialogView = new SelectTemplateWithRoomDataDialogView(getMainWindow());
            var dialog = getDialog();
            // Continues only when ShowModal returns true and the view model's DialogResult is also
            // true. DialogResult is not read when ShowModal returns false.
            if (!dialogHelper.ShowModal(dialogView, dialog) || !dialog.DialogResult)
                return;

            if(!messageBoxService.Confirm(Languages.Language.GetLang("LANG_CONFIRM_COPY_ROOM_DATA_TO_TEMPLATE"),Languages.Language.GetLang("LANG_CONFIRM_COPY")))
                return;

            var selectedRoomTemplates = Scope.For<RoomTemplate>().Selection.Get();

            var successfullList = new List<string>();
            var failedList = new List<string>();
            // Each target is edited separately, so a failure is recorded and the loop goes on. The
            // same dialog-selected source is used in every iteration.
            foreach (var toRoomTemplate in selectedRoomTemplates)
            {
                if (Scope.For<RoomTemplate>().Edit.Execute(toRoomTemplate, template => roomTemplateService.CopyRoomDataFromTemplateToTemplate(dialog.SelectedRoomTemplate, toRoomTemplate)))
                {
                    successfullList.Add(toRoomTemplate.FunctionNumberAndName);
                }
                else
                {
                    failedList.Add(toRoomTemplate.FunctionNumberAndName);
                }
            }
            
            var successfull = Languages.Language.GetLang("LANG_SUCCESSFUL_COPY_OF_ROOM_DATA_TO_TEMPLATES") + ":\n" + string.Join("\n", successfullList);
            var failed = Languages.Language.GetLang("LANG_FAILED_COPY_OF_ROOM_DATA_TO_TEMPLATES") + ":\n" + string.Join("\n", failedList);
            // Failed template names appear only when the failed list is non-empty.
            var message = failedList.HasAny() ? successfull + "\n" + failed : successfull;
            messageBoxService.Inform(message, Languages.Language.GetLang("LANG_COPY_RESULT"));
        }

        private bool HasValidSelection()
        {
            return Scope.For<RoomTemplate>().Selection.Get().Any() && Scope.Focus.GetFocusedEntityType() == typeof(RoomTemplate);
        }

        private bool HasSufficientPermissions()
        {
            // Only an exact Write level passes; any other RoomRights value disables the command.
            return user.RoomRights.Equals(PermissionLevel.Write);
        }
    }
}
