/*
 * Copies equipment items for one equipment list type, using the first selected room template and
 * an equipment template picked in a dialog. The dialog's pick is passed to the copy service as the
 * target and the room template as the source. The service first validates the pair. The command
 * then counts the source template's existing occurrences for this list type and asks for
 * confirmation if any exist. Only a successful copy publishes a global event that tells occurrence
 * views to refresh.
 */
namespace Desktop.Rooms.RoomTemplates.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Commands;
    using Desktop.Common.CommonDialogs;
    using Desktop.Common.DialogServices.DialogConfigurations;
    using Desktop.Common.Events;

    using Domain;
    using Domain.Services;

    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;

    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public class CopyItemsFromRoomTemplateCommand : DesktopCommand
    {
        /// <summary>
        /// Unlike an expression-bodied Title, this initializer looks up the localized text once,
        /// when the command is constructed.
        /// </summary>
        public override string Title { get; } = Languages.Language.GetLang("LANG_COPY_ITEMS_FROM");

        /// <summary>
        /// Fixed for the command's lifetime. Its Id scopes the validation, the occurrence count and
        /// the copy itself.
        /// </summary>
        private readonly EquipmentListType currentEquipmentListType;

        /// <summary>
        /// Lazy, so the copy service is only resolved when the command first executes.
        /// </summary>
        private readonly Lazy<ICopyItemsFromServiceRoomTemplateService> copyItemsFromService;

        private readonly IUserPermission userPermission;

        private readonly MessageBoxService messageBoxService;

        private readonly IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper;

        private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;

        private readonly IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder;

        public CopyItemsFromRoomTemplateCommand(
            Mediator scope,
            Lazy<ICopyItemsFromServiceRoomTemplateService> copyItemsFromService,
            EquipmentListType currentEquipmentListType,
            IUserPermission userPermission,
            MessageBoxService messageBoxService,
            IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper,
            Lazy<ICommonRoomTemplateDialogs> dialogService,
            IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder)
            : base(scope)
        {
            this.copyItemsFromService = copyItemsFromService;
            this.currentEquipmentListType = currentEquipmentListType;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.templateOccurrenceMapper = templateOccurrenceMapper;
            this.dialogService = dialogService;
            this.templateOccurrenceMapperBuilder = templateOccurrenceMapperBuilder;
        }

        /// <summary>
        /// Only limited equipment permission is required here, not room write permission.
        /// </summary>
        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var configuration = new SelectEquipmentTemplateDialogConfiguration(this.currentEquipmentListType)
                                    {
                                        Multiselect = false
                                    };
            var target = this.dialogService.Value.SelectEquipmentTemplate(configuration);
            // Null means the user closed the dialog without choosing.
            if (target == null)
            {
                return;
            }

            // First() throws on an empty selection. Only the first template is used even when
            // several are selected.
            var source = Scope.For<RoomTemplate>().Selection.Get().First();

            string error;
            // The error text from the service is not shown. A failed check simply ends the
            // command.
            if (!copyItemsFromService.Value.CanCopyItems(target, source, this.currentEquipmentListType.Id, out error))
            {
                return;
            }

            // Matches occurrences whose RoomTemplateId equals the source's Id and whose list type
            // Id equals the current one.
            var filter = new DbFilter(new DbFilterAttribute(this.templateOccurrenceMapper.GetProperty<int>(x => x.RoomTemplateId), source.Id))
                .And(new DbFilter(new DbFilterAttribute(this.templateOccurrenceMapper.GetProperty<int>(x => x.EquipmentListType.Id), this.currentEquipmentListType.Id)));

            var itemCount = this.templateOccurrenceMapperBuilder.GetCount(filter);

            // Confirmation is only asked when such rows exist. Declining stops before anything is
            // copied. The message is formatted with the source's RoomFunctionNumber.
            if (itemCount > 0 && !this.messageBoxService.Confirm(
                    string.Format(Languages.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), source.RoomFunctionNumber),
                    Languages.Language.GetLang("LANG_WARNING"))
                    )
            {
                return;
            }

            // The refresh event is published only when CopyItems reports success.
            if (copyItemsFromService.Value.CopyItems(target, source, this.currentEquipmentListType.Id))
            {
                Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
            }
        }
    }
}
