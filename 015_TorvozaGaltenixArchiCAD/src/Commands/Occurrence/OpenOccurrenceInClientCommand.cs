/*
 * Opens the first selected occurrence in the desktop client. It builds a path from the
 * occurrence's room, equipment list type and quantity ids and hands it, with the project, to
 * GaltenixWcfApplication.Call. It needs read equipment permission, and the navigation runs inside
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

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    public class OpenOccurrenceInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenOccurrenceInClientCommand(Mediator scope, IProject project, HasAtLeastReadEquipmentPermission hasAtLeastReadEquipmentPermission) : base(scope)
        {
            this.project = project;
            minimumPermissions = hasAtLeastReadEquipmentPermission.InNewList();
        }

        public override string Title => Languages.Language.GetLang("LANG_OPEN_IN_GALTENIX");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override void ExecuteCore(object parameter)
        {
            // The method group is passed straight to ExecuteSafely; its out result is discarded.
            DotNetDispatcher.ExecuteSafely(GoToOccurrenceInClient, out var _);
        }

        private void GoToOccurrenceInClient()
        {
            // Only the first selection entry is used even when several are selected; an empty
            // selection gives null and the method does nothing.
            ExternalSelection selectionEntry = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
            if (selectionEntry != null)
            {
                // A pattern match rather than a cast, so a selected item that is not an occurrence
                // is skipped quietly instead of throwing.
                if (selectionEntry.Item.GaltenixItem is Domain.Occurrence galtenixItem)
                {
                    // The placeholders follow argument order: with RoomId 12, EquipmentListTypeId
                    // 3 and QuantityId 45 the path reads
                    // rooms/room/id/12/equipmentlist/3/occurrence/quantity_id/45.
                    Desktop.Common.Uri.GaltenixWcfApplication.Call(
                        ArchicadWcfError.Action, 
                        project,
                        "rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}", 
                        galtenixItem.RoomId, 
                        galtenixItem.EquipmentListTypeId, 
                        galtenixItem.QuantityId);
                }
            }
        }
    }
}
