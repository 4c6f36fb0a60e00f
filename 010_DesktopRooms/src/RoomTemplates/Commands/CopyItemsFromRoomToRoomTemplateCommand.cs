/*
 * Copies equipment items from a room picked in a dialog into the room template selected in the
 * scope, for one equipment list type. ExecuteCore opens a single-room picker and passes it a
 * callback. The callback runs the copy service's check, asks for confirmation, and asks again when
 * the template already holds occurrences of that list type. It then copies and, on success,
 * publishes a refresh event. The copy service and the room dialogs are resolved through their Lazy
 * wrappers, so they are created on first use.
 */
using System;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.CommonDialogs;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using JetBrains.Annotations;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Languages;
using Desktop.Common.Events;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CopyItemsFromRoomToRoomTemplateCommand : DesktopCommand
    {
        /// <summary>
        /// The equipment list type the command was built for; it configures the room picker and,
        /// below, the filter that counts existing occurrences.
        /// </summary>
        private readonly EquipmentListType currentEquipmentListType;
        /// <summary>
        /// Value is first read inside the dialog callback, so the service is not resolved when the
        /// command is constructed.
        /// </summary>
        private readonly Lazy<ICopyItemsFromRoomToRoomTemplateService> copyItemsService;
        private readonly Lazy<ICommonRoomDialogs> commonRoomDialogs;

        public override string Title { get; } = Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM");
        private IUserPermission userPermission;
        private MessageBoxService messageBoxService;
        private IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper;
        private IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder;

        public CopyItemsFromRoomToRoomTemplateCommand(
            [NotNull] Mediator scope, [NotNull] Lazy<ICopyItemsFromRoomToRoomTemplateService> copyItemsService,
            [NotNull] Lazy<ICommonRoomDialogs> commonRoomDialogs, [NotNull]EquipmentListType currentEquipmentListType
            , IUserPermission userPermission, MessageBoxService messageBoxService, IDbItemMapper<TemplateOccurrence> templateOccurrenceMapper,
            IDbItemBuilder<TemplateOccurrence> templateOccurrenceMapperBuilder)
            : base(scope)
        {
            this.copyItemsService = copyItemsService;
            this.commonRoomDialogs = commonRoomDialogs;
            this.currentEquipmentListType = currentEquipmentListType;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            this.templateOccurrenceMapper = templateOccurrenceMapper;
            this.templateOccurrenceMapperBuilder = templateOccurrenceMapperBuilder;
        }

        /// <summary>
        /// The command is only enabled when the user has at least limited equipment permission.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // The room dialog calls this with the chosen room and list type. Each step returns
            // early when a check or prompt fails, so nothing is copied unless every prompt is
            // accepted.
            Action<Room, EquipmentListType> confirmToRooms = (fromRoom, equipmentListType)=>
            {
                // The whole template selection goes to the service, but only the first selected
                // template drives the emptiness check and the second prompt. First throws when the
                // selection is empty.
                var selectedRoomTemplate = Scope.For<RoomTemplate>().Selection.Get();
                var selectedRoomTemplateItem = selectedRoomTemplate.First();

                string errorMessage;
                // A failed CanCopyItems shows a warning and stops before the confirmation and
                // the copy.
                if (!copyItemsService.Value.CanCopyItems(fromRoom, selectedRoomTemplate, equipmentListType.Id, out errorMessage))
                {
                    messageBoxService.Warn(errorMessage, Language.GetLang("LANG_WARNING"));
                    return;
                }

                // The source room's function number is formatted into the localized warning text.
                if (!messageBoxService.Confirm(string.Format(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), fromRoom.RoomFunctionNumber), Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM")))
                    return;
                // Matches occurrences that belong to the first selected template and to the list
                // type held in the command's own field.
                var templateOccurenceFilter = new DbFilter(new DbFilterAttribute(templateOccurrenceMapper.GetProperty(x => x.RoomTemplateId), selectedRoomTemplateItem.Id))
                    .And(new DbFilter(new DbFilterAttribute(templateOccurrenceMapper.GetProperty(x => x.EquipmentListType.Id), currentEquipmentListType.Id)));
                // A count above zero means the template already has items of this list type, so a
                // second confirmation is required before items are copied into it.
                if (templateOccurrenceMapperBuilder.GetCount(templateOccurenceFilter) > 0)
                    if (!messageBoxService.Confirm(string.Format(Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), selectedRoomTemplateItem.RoomFunctionNumber), Language.GetLang("LANG_WARNING")))
                        return;

                // The refresh event is published only when CopyItems returns true, so the
                // occurrence views reload only after a reported change.
                if (copyItemsService.Value.CopyItems(fromRoom, selectedRoomTemplate, equipmentListType.Id))
                    Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));


            };
            // Opens the picker with an empty responsibility list, no preselected room and the
            // command title. The copy itself runs in confirmToRooms once a room is chosen.
            commonRoomDialogs.Value.RoomSingleWithEquipmentListType(confirmToRooms, new System.Collections.Generic.List<Responsibility>(),
                new SelectRoomDialogOptions(currentEquipmentListType, Maybe<Room>.Nothing, Title));
        }
    }
}
