/*
 * Desktop command that opens the link-occurrence dialog: each execution asks the injected factory
 * for a LinkOccurrenceViewModel and shows it bound to a new LinkOccurrenceView. Whether the
 * command may run is decided by one static rule: the user returned by getUser needs at least
 * limited default-equipment permission.
 */
using System.Collections.Generic;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Common;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Desktop.Common.Commands;
using System;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;
using Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    public class LinkInstanceCommand : DesktopCommand, ILinkInstanceCommand
    {
        private readonly Func<IUserPermission> getUser;
        /// <summary>
        /// Called on every execution, so the view model is obtained when the dialog opens, not when
        /// the command is built.
        /// </summary>
        private readonly Func<LinkOccurrenceViewModel> vm;

        public override string Title => Language.Language.GetLang("LANG_LINK");

        public LinkInstanceCommand(Mediator scope, Func<IUserPermission> getUser, Func<LinkOccurrenceViewModel> vm) : base(scope)
        {
            this.getUser = getUser;
            this.vm = vm;
        }

        protected override void ExecuteCore(object parameter)
        {
            var vm = this.vm();
            DialogHelper.Show(new LinkOccurrenceView(), vm, true);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedDefaultEquipmentPermission(getUser())
            };
        }
    }
}
