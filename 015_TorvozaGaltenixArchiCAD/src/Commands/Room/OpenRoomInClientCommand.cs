/*
 * Opens the first selected room in the desktop client by passing the room id and project to
 * GaltenixWcfApplication.Call. It requires read room permission, and the call runs inside
 * DotNetDispatcher.ExecuteSafely.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class OpenRoomInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInClientCommand(Mediator scope, IProject project, HasAtLeastReadRoomPermission hasReadRoomPermission) : base(scope)
        {
            this.project = project;
            minimumPermissions = hasReadRoomPermission.InNewList();
        }

        public override string Title => Languages.Language.GetLang("LANG_OPEN_IN_GALTENIX");
        
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;
        
        protected override void ExecuteCore(object parameter)
        {
            DotNetDispatcher.ExecuteSafely(GoToRoomInClient, out var _);
        }

        private void GoToRoomInClient()
        {
            // With several rooms selected only the first is opened; with none, FirstOrDefault
            // returns null and nothing happens.
            ExternalSelection selectionEntry = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
            if (selectionEntry != null)
            {
                // Items of other types fail the type test and are ignored rather than raising a
                // cast error.
                if (selectionEntry.Item.GaltenixItem is Domain.Room galtenixItem)
                {
                    // The single placeholder takes the room id, so room 7 gives the path
                    // rooms/room/id/7.
                    Desktop.Common.Uri.GaltenixWcfApplication.Call(
                        ArchicadWcfError.Action, 
                        project,
                        "rooms/room/id/{0}", 
                        galtenixItem.Id);
                }
            }
        }
    }
}
