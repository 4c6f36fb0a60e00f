/*
 * Copies the equipment items of the room template selected in the scope into another template
 * picked in a dialog, for the command's equipment list type. ExecuteCore runs a fixed sequence:
 * pick the target, check with the copy service, confirm when the target already has occurrences of
 * that list type, copy, then publish a refresh event on success. The service and the template
 * dialog are resolved lazily when the command first runs.
 */
using System;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using JetBrains.Annotations;
using Infrastructure.ORM.Attribute;
using Languages;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Events;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Common.DialogServices;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CopyItemsToRoomTemplateCommand : DesktopCommand
    {
        private readonly EquipmentListType currentEquipmentListType;
        private readonly Lazy<ICopyItemsToServiceRoomTemplateService> copyItemsToService;

        public override string Title { get; } = Language.GetLang("LANG_COPY_ITEMS_TO");
        private IUserPermission userPermission;
        private MessageBoxService messageBoxService;
        private IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper;
        private IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder;
        /// <summary>
        /// Template picker used to choose the template that receives the copied items.
        /// </summary>
        private Lazy<ICommonRoomTemplateDialogs> dialogService;

        public CopyItemsToRoomTemplateCommand(
            [NotNull] Mediator scope, [NotNull] Lazy<ICopyItemsToServiceRoomTemplateService> copyItemsToService
            , [NotNull]EquipmentListType currentEquipmentListType
            , IUserPermission userPermission, MessageBoxService messageBoxService, IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper, Lazy<ICommonRoomTemplateDialogs> dialogService, IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder)
            : base(scope)
        {
            this.copyItemsToService = copyItemsToService;
            this.currentEquipmentListType = currentEquipmentListType;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.templateOccurrenceMapper = templateOccurrenceMapper;
            this.dialogService = dialogService;
            this.templateOccurrenceMapperBuilder = templateOccurrenceMapperBuilder;
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // The picker is limited to the current list type and set to multiselect.
            // SelectEquipmentTemplate returns a single RoomTemplate, which the rest of the method
            // treats as the only target.
            SelectEquipmentTemplateDialogConfiguration configuration = new SelectEquipmentTemplateDialogConfiguration(currentEquipmentListType);
            configuration.Multiselect = true;
            var selectedTemplate = dialogService.Value.SelectEquipmentTemplate(configuration);

            // Null means the picker was cancelled, so no check, prompt or copy follows.
            if (selectedTemplate == null) return;

            // The source is the first template in the scope's selection; First throws if nothing
            // is selected.
            var selectedRoomTemplate = Scope.For<RoomTemplate>().Selection.Get().First();

            string errorMessage;
            // The target is wrapped in a one-element list because the service takes a collection
            // of targets. A failed check returns before any prompt or copy.
            if (!copyItemsToService.Value.CanCopyItems(selectedRoomTemplate, new System.Collections.Generic.List<RoomTemplate>{ selectedTemplate}, currentEquipmentListType.Id, out errorMessage))
                return;
            // Counts occurrences already on the target for this list type. For example, a count of
            // 3 triggers the overwrite confirmation, while 0 goes straight to the copy.
            var templateOccurenceFilter = new DbFilter(new DbFilterAttribute(templateOccurrenceMapper.GetProperty(x => x.RoomTemplateId), selectedTemplate.Id))
                .And(new DbFilter(new DbFilterAttribute(templateOccurrenceMapper.GetProperty(x => x.EquipmentListType.Id), currentEquipmentListType.Id)));
            if (templateOccurrenceMapperBuilder.GetCount(templateOccurenceFilter) > 0)
                if (!messageBoxService.Confirm(string.Format(Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), selectedTemplate.RoomFunctionNumber), Language.GetLang("LANG_WARNING")))
                    return;
            // RefreshOccurrencesEvent is published only when CopyItems returns true.
            if (copyItemsToService.Value.CopyItems(selectedRoomTemplate, new System.Collections.Generic.List<RoomTemplate> { selectedTemplate }, currentEquipmentListType.Id))
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
        }
    }
}
