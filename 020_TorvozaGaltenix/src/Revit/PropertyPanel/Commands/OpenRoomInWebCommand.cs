/*
 * Supplies the rooms that the generic open-in-web logic of the base class acts on; read-room
 * permission is the only minimum check.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Uri;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenRoomInWebCommand : OpenInGaltenixWebCommand<Room>
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInWebCommand(Mediator scope, StaticRules.HasAtLeastReadRoomPermission hasReadRoomPermission, IWebUriComposer uriComposer) : base(scope, uriComposer)
        {
            minimumPermissions = hasReadRoomPermission.InNewList();
        }

        protected override IReadOnlyCollection<Room> GetSelection()
        {
            // Each selected item is cast unchecked to a linked Galtenix item and then to Room, so
            // a selection that is not a room throws; Distinct collapses repeated Room values, so
            // two selections that refer to one room give a single entry.
            return Scope.For<ExternalSelection>().Selection.Get().Select(s => (Room)((ILinkedGaltenixItem<Infrastructure.ORM.IParametricItem>)s.Item).GaltenixItem).Distinct().AsReadOnly();
        }
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return minimumPermissions;
        }
    }
}
