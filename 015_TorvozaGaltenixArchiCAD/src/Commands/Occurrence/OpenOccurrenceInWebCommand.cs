/*
 * Opens the selected occurrences in the web application through OpenInGaltenixWebCommand. This
 * class provides the distinct selection and the read equipment permission requirement, and it
 * wraps the base execution in DotNetDispatcher.ExecuteSafely.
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

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    public class OpenOccurrenceInWebCommand : OpenInGaltenixWebCommand<Domain.Occurrence>
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenOccurrenceInWebCommand(
            Mediator scope,
            HasAtLeastReadEquipmentPermission hasAtLeastReadEquipmentPermission,
            IProject project,
            IWebUriComposer uriComposer) : base(scope, project, uriComposer)
        {
            // Wrapped once, so the same permission list is returned on every query.
            minimumPermissions = hasAtLeastReadEquipmentPermission.InNewList();
        }

        protected override IReadOnlyCollection<Domain.Occurrence> GetSelection()
        {
            // Unlike the client command, this hands over the whole selection, not just the first
            // entry; every item must be an occurrence or the cast throws.
            return Scope.For<ExternalSelection>().Selection.Get()
                .Select(s => (Domain.Occurrence) s.Item.GaltenixItem)
                .Distinct()
                .AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;

        protected override void ExecuteCore(object parameter)
        {
            // The base open logic runs inside ExecuteSafely, and the out value is thrown away.
            DotNetDispatcher.ExecuteSafely(() => base.ExecuteCore(parameter), out var _);
        }
    }
}
