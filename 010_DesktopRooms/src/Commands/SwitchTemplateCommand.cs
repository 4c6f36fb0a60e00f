/*
 * Switches the template of the selected rooms to one the user picks in a dialog. For a plain room
 * template, a second dialog chooses which parts to copy, such as area, name, RDS and equipment
 * lists. Templates with a TemplateType use default options. Rooms holding occurrences that are
 * members of a system are blocked unless the user has full system rights. The switch runs through
 * the scope's edit pipeline, and the room equipment type cache is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.DialogServices.DialogConfigurations;
using Domain;
using Domain.Services;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class SwitchTemplateCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;
        private readonly IArticleOccurrenceService articleOccurrenceService;
        private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;
        private readonly ISwitchTemplateService templateService;
        private readonly IRoomEquipmentTypeCache roomEquipmentTypeCache;

        public SwitchTemplateCommand(Mediator scope,
            IUserPermission userPermission,
            IMessageBoxService messageBoxService,
            IArticleOccurrenceService articleOccurrenceService,
            Lazy<ICommonRoomTemplateDialogs> dialogService,
            ISwitchTemplateService templateService,
            IRoomEquipmentTypeCache roomEquipmentTypeCache)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.articleOccurrenceService = articleOccurrenceService;
            this.dialogService = dialogService;
            this.templateService = templateService;
            this.roomEquipmentTypeCache = roomEquipmentTypeCache;

            // Level and room selection changes both refresh the enabled state, although
            // CanExecuteCore reads only the room selection.
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SWITCH_TEMPLATE"); }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Both checks are needed: read rights on equipment and limited rights on rooms.
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(userPermission),
                new HasAtLeastLimitedRoomPermission(userPermission),
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // One non-deleted room in the selection is enough to enable the command.
            return Scope.For<Room>().Selection.Get().Any(r => !r.Deleted);
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedRooms = Scope.For<Room>().Selection.Get();

            // The dialog shows equipment lists only for users with at least CreateDelete equipment
            // rights.
            var parameters = new SelectRoomTemplateDialogConfiguration
            {
                ShowEquipmentList = userPermission.EquipmentRights.HasAtLeast(PermissionLevel.CreateDelete),
            };
            var selectedRoomTemplate = dialogService.Value.SelectRoomTemplate(parameters);
            // A null result from the dialog ends the command before any check or change.
            if (selectedRoomTemplate == null)
                return;

            // These default options stay in use when the chosen template has a TemplateType set.
            var options = new SwitchTemplateOptions();
            if (selectedRoomTemplate.TemplateType == null)
            {
                // The relation dialog writes the user's choices back into relationParameters. A
                // false return cancels the whole switch.
                var relationParameters = new SelectRoomTemplateDialogConfigurationBaseRelation() {RoomTemplate = selectedRoomTemplate,};
                if (!dialogService.Value.SelectRoomTemplateRelation(relationParameters))
                    return;
                
                options = new SwitchTemplateOptions
                {
                    CopyArea = relationParameters.CopyStandardArea,
                    CopyName = relationParameters.CopyTemplateName,
                    CopyRDS = relationParameters.CopyRDS,
                    EquipmentListsToCopy = relationParameters.SelectedEquipmentListTypes,
                };
            }

            // This check runs only after the dialogs. For example, if two of the selected rooms'
            // occurrences belong to a system and system rights are not ReadWrite, the switch stops
            // with an error message.
            if (articleOccurrenceService.GetOccurrencesMemberOfSystemCountFor(selectedRooms) > 0 && userPermission.SystemRights != PermissionLevel.ReadWrite)
            {
                messageBoxService.Stop(Language.GetLang("LANG_THE_ITEM_CANNOT_BE_DELETED_MEMBER_IN_SYSTEM"), Language.GetLang("LANG_ERROR"));
                return;
            }

            // SwitchTemplate is the save step inside the edit pipeline and receives the whole room
            // list with the chosen template and options.
            Scope.For<Room>().Edit.ExecuteMany(selectedRooms, list => templateService.SwitchTemplate(list, selectedRoomTemplate, options));
            // The cache is cleared after the edit pipeline runs, so later lookups of room
            // equipment types are rebuilt from the switched rooms.
            roomEquipmentTypeCache.Clear();
        }
    }
}
