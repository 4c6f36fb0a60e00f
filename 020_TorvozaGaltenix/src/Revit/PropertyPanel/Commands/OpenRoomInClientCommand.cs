/*
 * Opens the first selected Galtenix room in the desktop client by calling the client over the WCF
 * bridge with a room route. The permission list is built once, at construction, and the same list
 * is returned on every request.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Uri;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.WCF;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenRoomInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInClientCommand(Mediator scope, StaticRules.HasAtLeastReadRoomPermission hasReadRoomPermission, IProject project) : base(scope)
        {
            // InNewList wraps the single read-room check in a list, which is cached for every
            // GetMinimumPermissions call.
            minimumPermissions = hasReadRoomPermission.InNewList();
            this.project = project;
        }
        
        public override string Title => Language.Language.GetLang("LANG_OPEN_IN_GALTENIX");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return minimumPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Unlike the equipment and unlink commands, this runs directly instead of through the
            // Revit task queue, and only the first selected item is used.
            var selection = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
            if (selection != null)
            {
                // The cast to ILinkedGaltenixItem is unchecked and throws if the item does not
                // implement it; only a Room goes on to the client call.
                if (((ILinkedGaltenixItem<Infrastructure.ORM.IParametricItem>)selection.Item).GaltenixItem is Room room)
                {
                    // The room Id fills the {0} placeholder, so a room with Id 42 gives the route
                    // rooms/room/id/42; the project and RevitWcfError.Action are passed along with
                    // it.
                    GaltenixWcfApplication.Call(RevitWcfError.Action, project, "rooms/room/id/{0}", room.Id);
                }
            }
        }
    }
}
