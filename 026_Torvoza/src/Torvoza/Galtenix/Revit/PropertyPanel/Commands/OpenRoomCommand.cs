/*
 * Two commands open the selected room in Galtenix, through the desktop client or the web, and both
 * are gated by a read-room permission check. The client command takes the first selected item and
 * calls the WCF application with a room route. The web command passes every distinct selected room
 * to its generic base class.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Uri;
using Domain;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure;
using Infrastructure.ORM;
using AddIns.Frontend.WPF;
using Frontend.Infrastructure.Notification;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenRoomInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInClientCommand(Mediator scope, HasAtLeastReadRoomPermission hasReadRoomPermission, IProject project)
            : base(scope)
        {
            // The check is wrapped once, so GetMinimumPermissions returns the same sequence on
            // every call.
            this.minimumPermissions = hasReadRoomPermission.InNewList();
            this.project = project;
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_OPEN_IN_GALTENIX");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.minimumPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            var viewModelsInstance = this.Scope.For<ExternalSelection>()
                                          .Selection
                                          .Get()
                                          .FirstOrDefault();

            // An empty selection stops here, and a non-room item stops at the null check below; in
            // both cases no call is made.
            if (viewModelsInstance == null) return;
            var room = viewModelsInstance.Item.GaltenixItem as Room;

            if (room != null)
            {
                // The room id fills {0}, so room 42 is addressed as rooms/room/id/42.
                GaltenixWcfApplication.Call(
                    WCF.RevitWcfError.Action,
                    this.project,
                    "rooms/room/id/{0}",
                    room.Id);
            }
        }
    }

    public class OpenRoomInWebCommand : OpenInGaltenixWebCommand<Room>
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInWebCommand(
            Mediator scope,
            HasAtLeastReadRoomPermission hasReadRoomPermission,
            IProject project,
            Domain.Services.IWebUriComposer uriComposer)
            : base(scope, project, uriComposer)
        {
            this.minimumPermissions = hasReadRoomPermission.InNewList();
        }

        protected override IReadOnlyCollection<Room> GetSelection()
        {
            var selection = this.Scope.For<ExternalSelection>().Selection.Get();

            // Every selected item is cast to Room. Distinct, using Room's default equality, drops
            // repeated entries for the same object.
            var rooms = selection.Select(s => (Room)s.Item.GaltenixItem).Distinct();

            return rooms.AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.minimumPermissions;
        }
    }
}
