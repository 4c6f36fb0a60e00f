/*
 * Copies room data from a room chosen in a dialog onto each room template selected in the scope,
 * and reports for each template whether the copy succeeded. The command is enabled only while
 * templates are selected and focused. On execute it opens a filtered room picker and asks for
 * confirmation. It then runs the template service's copy inside the scope's edit operation, once
 * per selected template. Results are collected by template name and shown in one summary message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.CommonDialogs;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.Syntax;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CopyRoomDataFromRoomToRoomTemplateCommand : DesktopCommand
    {
        private readonly IUserPermission user;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Delegate that returns the main window; its result is the owner of the room picker.
        /// </summary>
        private readonly GetMainWindow getMainWindow;
        private readonly Lazy<ICommonRoomDialogs> roomDialog;
        private readonly IRoomTemplateService roomTemplateService;

        public CopyRoomDataFromRoomToRoomTemplateCommand( Mediator scope, IUserPermission user,
            IMessageBoxService messageBoxService, GetMainWindow getMainWindow,
            Lazy<ICommonRoomDialogs> roomDialog, IRoomTemplateService roomTemplateService)
            : base(scope)
        {
            this.user = user;
            this.messageBoxService = messageBoxService;
            this.getMainWindow = getMainWindow;
            this.roomDialog = roomDialog;
            this.roomTemplateService = roomTemplateService;
            Title = Languages.Language.GetLang("LANG_COPY_ROOM_DATA_FROM_ROOM");
        }

        public override String Title { get; }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastLimitedRoomPermission(user) };
        }

        /// <summary>
        /// Both must hold: at least one selected template, and RoomTemplate as the focused entity
        /// type.
        /// </summary>
        protected override Boolean CanExecuteCore(object parameter)
        {
            return Scope.For<RoomTemplate>().Selection.Get().Any() && Scope.Focus.GetFocusedEntityType() == typeof(RoomTemplate);
        }

        protected override void ExecuteCore(object parameter)
        {
            // Offers only rooms whose RdsType is above the enum's default value, and leaves out
            // the ids of rooms currently in the scope's Room selection.
            var filter = DbFilter.For<Room>(w => w.Where(r => (Enum)r.RdsType).IsGreaterThan(default(RDSStatus)).And(r => r.Id).NotIn(this.Scope.For<Room>().Selection.Get().Select(i => i.Id)));
            var sourceRoom = roomDialog.Value.SelectSingle(this.getMainWindow(), null, filter);

            // Null means the picker closed without a room, so nothing is confirmed or copied.
            if (sourceRoom == null) return;
            if(!messageBoxService.Confirm(Languages.Language.GetLang("LANG_CONFIRM_COPY_ROOM_DATA_TO_TEMPLATE"), Languages.Language.GetLang("LANG_CONFIRM_COPY"))) return;
            var selectedRoomTemplates = Scope.For<RoomTemplate>().Selection.Get();

            var successfullList = new List<string>();
            var failedList = new List<string>();
            // Each template gets its own edit call, so one failure does not stop the rest. The
            // lambda ignores its argument and uses toRoomTemplate directly.
            foreach (var toRoomTemplate in selectedRoomTemplates)
            {
                // A true result from Edit.Execute counts as success; false puts the template's
                // FunctionNumberAndName on the failed list.
                if (Scope.For<RoomTemplate>().Edit.Execute(toRoomTemplate, template => roomTemplateService.CopyRoomDataFromRoomToTemplate(sourceRoom, toRoomTemplate)))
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
            // The failed section is appended only when a template failed. For example, two
            // successes and no failures give just the success header followed by two name lines.
            var message = failedList.HasAny() ? successfull + "\n" + failed : successfull;
            messageBoxService.Inform(message, Languages.Language.GetLang("LANG_COPY_RESULT"));
        }
    }
}
