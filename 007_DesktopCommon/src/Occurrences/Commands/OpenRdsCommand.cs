/*
 * Opens the room dialog on its RDS tab for whichever entity type has focus. For one selected
 * occurrence it shows that occurrence's room, and for one selected template occurrence it shows
 * its room template. HasValidSelection decides enablement from the focused type and the selection.
 * ExecuteCore repeats the same dispatch on type, loads the room or room template from the database
 * when the reference is not loaded yet, and publishes a RequestRoomDialog through the global
 * messenger.
 */
using System;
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
    public class OpenRdsCommand : DesktopCommand
    {
        private readonly IUserPermission permission;
        private readonly DbItemBuilder<Domain.Occurrence> occurrenceBuilder;
        private readonly DbItemBuilder<TemplateOccurrence> templateOccurrenceBuilder;

        public OpenRdsCommand(Mediator scope, IUserPermission permission, DbItemBuilder<Domain.Occurrence> occurrenceBuilder, DbItemBuilder<TemplateOccurrence> templateOccurrenceBuilder) : base(scope)
        {
            this.permission = permission;
            this.occurrenceBuilder = occurrenceBuilder;
            this.templateOccurrenceBuilder = templateOccurrenceBuilder;
            // Both selections and the focus feed HasValidSelection, so a change to any of them
            // must refresh CanExecute.
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
            RefreshCanExecuteWhenSelectionChange<TemplateOccurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_OPEN_RDS");

        protected override bool CanExecuteCore(object parameter)
        {
            return HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            // This dispatch matches HasValidSelection. If focus is on neither type, nothing is
            // published.
            if (Scope.Focus.GetFocusedEntityType() == typeof(Domain.Occurrence))
            {
                // Single assumes CanExecute still holds, and it throws if the selection no longer
                // has exactly one item.
                var selectedDbItem = Scope.For<Domain.Occurrence>().Selection.Get().Single();
                // RoomId can be non-zero while the Room reference is not loaded, so the room is
                // fetched only in that case.
                if (selectedDbItem.Room == null)
                {
                    occurrenceBuilder.Including(x => x.Room).Reload(selectedDbItem);
                }

                // The dialog opens on the RDS tab with an empty list of additional rooms.
                GlobalMessenger.Publish(new RequestRoomDialog<Room>(selectedDbItem.Room, Enumerable.Empty<Room>(), RoomDialogTabType.RDS, 0));
            }
            else if (Scope.Focus.GetFocusedEntityType() == typeof(TemplateOccurrence))
            {
                var selectedDbItem = Scope.For<TemplateOccurrence>().Selection.Get().Single();
                if (selectedDbItem.RoomTemplate == null)
                {
                    // Same lazy load for template occurrences, done through their own builder.
                    templateOccurrenceBuilder.Including(x => x.RoomTemplate).Reload(selectedDbItem);
                }

                GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>(selectedDbItem.RoomTemplate, Enumerable.Empty<RoomTemplate>(), RoomDialogTabType.RDS, 0));
            }
        }

        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new Desktop.Common.Commands.StaticPermissionChecks
                   {
                       new Desktop.Common.Commands.StaticRules.HasAtLeastReadRoomPermission(permission)
                   };
        }

        /// <summary>
        /// Returns true only when exactly one item of the focused type is selected and it points to
        /// a room or room template with a non-zero id. For example, one occurrence with RoomId 0
        /// gives false, and focus on any other entity type also gives false.
        /// </summary>
        private bool HasValidSelection()
        {
            if (Scope.Focus.GetFocusedEntityType() == typeof(Domain.Occurrence))
            {
                var selection = Scope.For<Domain.Occurrence>().Selection.Get();
                return selection.Count == 1 && selection.First().RoomId != 0;
            }

            if (Scope.Focus.GetFocusedEntityType() == typeof(TemplateOccurrence))
            {
                var selection = Scope.For<TemplateOccurrence>().Selection.Get();
                return selection.Count == 1 && selection.First().RoomTemplateId != 0;
            }

            return false;
        }
    }
}
