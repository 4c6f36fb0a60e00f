// ReSharper disable PossibleMultipleEnumeration
// ReSharper disable HeuristicUnreachableCode

using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Language = Torvoza.Galtenix.Language.Language;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{

    public class OpenOccurrenceInWebCommand : Desktop.Common.Commands.OpenInGaltenixWebCommand<Occurrence>
    {
        /// <summary>
        /// Created once from the injected minimum permission and returned by GetMinimumPermissions
        /// on every call.
        /// </summary>
        private readonly IEnumerable<IStaticPermissionCheck> permissionChecks;
        #region Constructors
        public OpenOccurrenceInWebCommand(Mediator scope, Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission minimumPermission, IWebUriComposer uriComposer) : base(scope, uriComposer)
        {
            this.permissionChecks = minimumPermission.InNewList();
        }
        #endregion


        // Execution
        // ##################################################################
        protected override IReadOnlyCollection<Occurrence> GetSelection()
        {
            // Every selected entry is cast to Occurrence, so a selection containing another item
            // type throws InvalidCastException. Duplicates are removed from the returned
            // collection.
            return Scope.For<ExternalSelection>().Selection.Get().Select(s => (Occurrence)s.Item.GaltenixItem).Distinct().AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.permissionChecks;
        }
    }
}
