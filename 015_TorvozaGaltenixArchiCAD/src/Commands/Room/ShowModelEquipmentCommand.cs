/*
 * Opens the model equipment view for the selected ArchiCAD zone and requires at least read
 * equipment permission. Both collaborators are Lazy, so the opener and the user are resolved only
 * when execution or the permission check first needs them. Execution goes through
 * DotNetDispatcher.ExecuteSafely.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Desktop.Common.Uri;
using AddIns.Frontend.WPF;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class ShowModelEquipmentCommand : DesktopCommand
    {
        private readonly Lazy<ICanOpenModelEquipment> openModelEquipmentDelegate;
        private readonly Lazy<IUserPermission> currentUser;

        public ShowModelEquipmentCommand(Mediator scope, Lazy<ICanOpenModelEquipment> openModelEquipmentDelegate, Lazy<IUserPermission> currentUser) : base(scope)
        {
            this.openModelEquipmentDelegate = openModelEquipmentDelegate;
            this.currentUser = currentUser;
        }

        public override string Title =>
            Languages.Language.GetLang("LANG_SHOW_MODEL_EQUIPMENT");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A new list is built on each call, and reading currentUser.Value here resolves the
            // user on first use.
            return new List<IStaticPermissionCheck> { new HasAtLeastReadEquipmentPermission(currentUser.Value) };
        }

        protected override void ExecuteCore(object parameter)
        {
            string exception;
            DotNetDispatcher.ExecuteSafely(OpenModelEquipmentForSelectedZone, out exception);
        }

        private void OpenModelEquipmentForSelectedZone()
        {
            // Only the first selected item counts. The null-conditional turns an empty selection
            // into a no-op, and a non-zone element is also a no-op.
            var selectedItem = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();
            if (selectedItem?.Item.ExternalElement is AcZoneItem)
            {
                // Reading Value here resolves the opener on the first execution that finds a zone.
                openModelEquipmentDelegate.Value.OpenModelEquipment(GetZoneOption.Selected);
            }
        }
    }
}
