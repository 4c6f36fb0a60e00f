/*
 * Two commands open the occurrence selected in the property panel in Galtenix, one through the
 * desktop client and one through the web. Both read the current item from the ExternalSelection in
 * the mediator scope and report a single limited-equipment permission check as their minimum
 * permission. The client command handles only the first selected item and builds a route for the
 * WCF call. The web command hands every distinct selected occurrence to its generic base class.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Uri;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using AddIns.Frontend.WPF;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Revit.WCF;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenOccurrenceInClientCommand : DesktopCommand
    {
        private readonly IProject project;
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        public OpenOccurrenceInClientCommand(Mediator scope, HasAtLeastLimitedEquipmentPermission minimumPermission, IProject project)
            : base(scope)
        {
            this.project = project;
            // The permission check is wrapped into a sequence once here, so every later
            // GetMinimumPermissions call returns that same sequence.
            this.minimumPermissions = minimumPermission.InNewList();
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

            // An empty selection and an item whose Galtenix side is not an Occurrence both end up
            // null here, and the command then does nothing.
            var occurrence = viewModelsInstance?.Item.GaltenixItem as Occurrence;

            if (occurrence == null)
            {
                return;
            }

            if (!occurrence.QuantityId.HasValue)
            {
                return;
            }

            // The call needs both a quantity id and a nonzero equipment list type id; if either is
            // missing, the command ends without calling anything.
            if (occurrence.EquipmentListTypeId == 0)
            {
                return;
            }
            // The three values line up with {0}, {1} and {2} in order, so room 5, list type 3 and
            // quantity 12 address rooms/room/id/5/equipmentlist/3/occurrence/quantity_id/12.
            GaltenixWcfApplication.Call(
                RevitWcfError.Action,
                this.project,
                "rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}",
                occurrence.RoomId,
                occurrence.EquipmentListTypeId,
                occurrence.QuantityId);
        }
    }

    public class OpenOccurrenceInWebCommand : OpenInGaltenixWebCommand<Occurrence>
    {
        private readonly IEnumerable<IStaticPermissionCheck> permissionChecks;

        public OpenOccurrenceInWebCommand(
            Mediator scope,
            HasAtLeastLimitedEquipmentPermission minimumPermission,
            IProject project,
            Domain.Services.IWebUriComposer uriComposer)
            : base(scope, project, uriComposer)
        {
            this.permissionChecks = minimumPermission.InNewList();
        }

        protected override IReadOnlyCollection<Occurrence> GetSelection()
        {
            var selection = this.Scope.For<ExternalSelection>().Selection.Get();

            // Every selected item is cast to Occurrence. Distinct, using Occurrence's default
            // equality, drops repeated entries for the same object before the base class gets
            // them.
            var occurrences = selection.Select(s => (Occurrence)s.Item.GaltenixItem).Distinct();

            return occurrences.AsReadOnly();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.permissionChecks;
        }
    }
}
