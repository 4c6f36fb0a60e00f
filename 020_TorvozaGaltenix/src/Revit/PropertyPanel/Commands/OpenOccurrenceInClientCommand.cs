// ReSharper disable HeuristicUnreachableCode
using System.Collections.Generic;
using System.Linq;

using AddIns.Frontend.WPF;

using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Uri;

using Domain;

using Frontend.Infrastructure.Notification;

using Language = Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Revit.WCF;

using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    public class OpenOccurrenceInClientCommand: DesktopCommand
    {
        private readonly IProject project;
        /// <summary>
        /// Built once from the single injected check and returned unchanged by
        /// GetMinimumPermissions on every call.
        /// </summary>
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;

        #region Constructors
        public OpenOccurrenceInClientCommand(Mediator scope, Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission minimumPermission, IProject project) : base(scope)
        {
            this.project = project;
            this.minimumPermissions = minimumPermission.InNewList();
        }
        #endregion

        #region Title
        public override string Title
        {
            get { return Language.GetLang("LANG_OPEN_IN_GALTENIX"); }
        }
        #endregion

        // Permissions
        // ##################################################################
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return this.minimumPermissions;
        }

        // Execution
        // ##################################################################
        protected override void ExecuteCore(object parameter)
        {
            // Unlike the web variant, which takes the whole selection, only the first selected
            // entry is used here. An empty selection returns with no action.
            var se = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
            if (se is null)
                return;

            // A selected item that is not an Occurrence is ignored without any cast or error.
            if (se.Item.GaltenixItem is Occurrence occ)
            {
                // Both a quantity id and a non-zero equipment list type are needed to fill the
                // route below; otherwise nothing is opened.
                if (!occ.QuantityId.HasValue || occ.EquipmentListTypeId == 0)
                    return;
                // The route template is filled with room id, equipment list type id and quantity
                // id. For example, 12, 3 and 45 give
                // rooms/room/id/12/equipmentlist/3/occurrence/quantity_id/45. The call is made
                // with the project and the Action error kind.
                GaltenixWcfApplication.Call(RevitWcfError.Action, this.project, @"rooms/room/id/{0}/equipmentlist/{1}/occurrence/quantity_id/{2}", occ.RoomId, occ.EquipmentListTypeId, occ.QuantityId);
            }
        }
    }
}
