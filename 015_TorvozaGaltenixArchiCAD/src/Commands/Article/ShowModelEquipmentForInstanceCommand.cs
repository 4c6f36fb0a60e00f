/*
 * Command that opens the model equipment view when the first selected entry is an ArchiCAD object.
 * It needs read-equipment permission, checked against the lazily resolved current user. Both
 * dependencies are lazy, so they are created only when first used. The view always covers every
 * zone in the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    using Language = Languages.Language;
    public class ShowModelEquipmentForInstanceCommand : DesktopCommand
    {
        private readonly Lazy<ICanOpenModelEquipment> openModelEquipmentDelegate;
        private readonly Lazy<IUserPermission> currentUser;

        public ShowModelEquipmentForInstanceCommand(
            Mediator scope,
            Lazy<ICanOpenModelEquipment> openModelEquipmentDelegate,
            Lazy<IUserPermission> currentUser)
            : base(scope)
        {
            this.openModelEquipmentDelegate = openModelEquipmentDelegate;
            this.currentUser = currentUser;
        }

        public override string Title => Language.GetLang("LANG_SHOW_MODEL_EQUIPMENT");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A new permission check is built on each call from the current user, which is
            // resolved on the first call.
            return new List<IStaticPermissionCheck>() {
                new HasAtLeastReadEquipmentPermission(currentUser.Value)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            string exceptionString;

            DotNetDispatcher.ExecuteSafely(() => {
                var selectedItem = Scope.For<ExternalSelection>().Selection.Get().FirstOrDefault();

                // Does nothing when the selection is empty or the external element is not an
                // ACObjectItem.
                if (selectedItem?.Item.ExternalElement is ACObjectItem)
                {
                    // The option covers the whole project, whichever object is selected.
                    openModelEquipmentDelegate.Value.OpenModelEquipment(GetZoneOption.AllInProject);
                }
            }, out exceptionString);
        }
    }
}
