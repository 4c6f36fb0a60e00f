/*
 * Opens the selected rooms in the web application by giving OpenInGaltenixWebCommand the distinct
 * selection. It adds a read room permission requirement and wraps the base execution in
 * DotNetDispatcher.ExecuteSafely.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class OpenRoomInWebCommand : OpenInGaltenixWebCommand<Domain.Room>
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenRoomInWebCommand(
            Mediator scope, 
            HasAtLeastReadRoomPermission hasReadRoomPermission,
            IProject project, 
            IWebUriComposer uriComposer) 
            : base(scope, project, uriComposer)
        {
            // Built once so GetMinimumPermissions returns the same list each time.
            minimumPermissions = hasReadRoomPermission.InNewList();
        }

        protected override IReadOnlyCollection<Domain.Room> GetSelection()
        {
            // The full selection is passed on, cast item by item to Domain.Room; any non-room item
            // throws.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(s => (Domain.Room) s.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override void ExecuteCore(object parameter)
        {
            // The base web-open runs inside ExecuteSafely, and the out result is discarded.
            DotNetDispatcher.ExecuteSafely(() => base.ExecuteCore(parameter), out var _);
        }
    }
}
