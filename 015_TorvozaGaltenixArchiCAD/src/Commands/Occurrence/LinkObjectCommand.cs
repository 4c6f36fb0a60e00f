/*
 * Declares a link command whose title comes from the LANG_LINK language entry. It can only run for
 * users who pass the limited default-equipment permission check. The permission list is built once
 * in the constructor and returned on each query.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using AddIns.Frontend.WPF.Common;
using System.Collections.Generic;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Occurrence
{
    public class LinkObjectCommand : DesktopCommand, ILinkInstanceCommand
    {
        private readonly IEnumerable<IStaticPermissionCheck> minimumPermissions;
        private readonly IDialogHelper dialogHelper;

        public LinkObjectCommand(
            Mediator scope,
            HasAtLeastLimitedDefaultEquipmentPermission hasAtLeastLimitedDefaultEquipmentPermission,
            IDialogHelper dialogHelper) : base(scope)
        {
            // The single permission check is wrapped into a list at construction, so every
            // GetMinimumPermissions call returns the same sequence instead of allocating a new
            // one.
            minimumPermissions = hasAtLeastLimitedDefaultEquipmentPermission.InNewList();
            this.dialogHelper = dialogHelper;
        }

        public override string Title => Languages.Language.GetLang("LANG_LINK");

        protected override void ExecuteCore(object parameter)
        {

        }

        /// <summary>
        /// The base command uses these checks to decide availability; only the limited
        /// default-equipment permission is required.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => minimumPermissions;
    }
}
