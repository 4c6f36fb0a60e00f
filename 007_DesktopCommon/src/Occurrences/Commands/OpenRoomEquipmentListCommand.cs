/*
 * Opens the room dialog on its equipment list tab for the focused occurrence or template
 * occurrence. It preselects that item's equipment list type and passes the item itself to the
 * dialog. The command is enabled only when exactly one item of the focused type is selected and
 * that item has both a room (or room template) and an equipment list type. Execution dispatches on
 * the focused type the same way, loads the room reference when needed, and then publishes a
 * RequestRoomDialog.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
    public class OpenRoomEquipmentListCommand : DesktopCommand
    {
        private readonly IUserPermission permission;
        private readonly DbItemBuilder<Domain.Occurrence> occurrenceBuilder;
        private readonly DbItemBuilder<TemplateOccurrence> templateOccurrenceBuilder;

        public OpenRoomEquipmentListCommand(Mediator scope, IUserPermission permission, DbItemBuilder<Domain.Occurrence> occurrenceBuilder, DbItemBuilder<TemplateOccurrence> templateOccurrenceBuilder) : base(scope)
        {
            this.permission = permission;
            this.occurrenceBuilder = occurrenceBuilder;
            this.templateOccurrenceBuilder = templateOccurrenceBuilder;
            // Selections of both types and the focus all feed HasValidSelection, so each of them
            // triggers a refresh.
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
            RefreshCanExecuteWhenSelectionChange<TemplateOccurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_OPEN_EQUIPMENT_LIST");

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            if (Scope.Focus.GetFocusedEntityType() == typeof(Domain.Occurrence))
            {
                // Single throws if the selection no longer has exactly one item since CanExecute
                // was last evaluated.
                var selectedDbItem = Scope.For<Domain.Occurrence>().Selection.Get().Single();
                if (selectedDbItem.Room == null)
                {
                    // The Room reference is loaded only when it is missing, because RoomId alone
                    // was enough to enable the command.
                    occurrenceBuilder.Including(x => x.Room).Reload(selectedDbItem);
                }

                // The occurrence path reads the EquipmentListTypeId key and wraps the occurrence
                // in a one-element array.
                GlobalMessenger.Publish(new RequestRoomDialog<Room>(selectedDbItem.Room, Enumerable.Empty<Room>(), RoomDialogTabType.EquipmentList, selectedDbItem.EquipmentListTypeId, new[] { selectedDbItem }));
            }
            else if (Scope.Focus.GetFocusedEntityType() == typeof(TemplateOccurrence))
            {
                var selectedDbItem = Scope.For<TemplateOccurrence>().Selection.Get().Single();
                if (selectedDbItem.RoomTemplate == null)
                {
                    templateOccurrenceBuilder.Including(x => x.RoomTemplate).Reload(selectedDbItem);
                }

                // The template path reads the id through the EquipmentListType reference.
                // HasValidSelection checked that reference for null, so this relies on the
                // selection being unchanged since then.
                GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>(selectedDbItem.RoomTemplate, Enumerable.Empty<RoomTemplate>(), RoomDialogTabType.EquipmentList, selectedDbItem.EquipmentListType.Id, new[] { selectedDbItem }));
            }
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new Desktop.Common.Commands.StaticPermissionChecks
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastReadEquipmentPermission(permission)
                   };
        }

        /// <summary>
        /// For an occurrence, exactly one must be selected and both RoomId and EquipmentListTypeId
        /// must be non-zero. For a template occurrence, exactly one must be selected,
        /// RoomTemplateId must be non-zero and EquipmentListType must be loaded with a non-zero Id.
        /// For example, a template with RoomTemplateId 5 and a null EquipmentListType gives false.
        /// Any other focus, or any other selection count, falls through to false.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() == typeof(Domain.Occurrence))
            {
                var selection = Scope.For<Domain.Occurrence>().Selection.Get();
                return selection.Count == 1 && selection.First().RoomId != 0 && selection.First().EquipmentListTypeId != 0;
            }

            if (Scope.Focus.GetFocusedEntityType() == typeof(TemplateOccurrence))
            {
                var selection = Scope.For<TemplateOccurrence>().Selection.Get();

                if (selection.Count == 1)
                {
                    var firstOrDefault = selection.First();
                    return firstOrDefault.RoomTemplateId != 0 && firstOrDefault.EquipmentListType != null && firstOrDefault.EquipmentListType.Id != 0;
                }
            }

            return false;
        }
    }
}
