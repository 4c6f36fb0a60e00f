#region Namespaces

using System;
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Torvoza.Galtenix.Revit.ComponentLinking.Dialog;

#endregion

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Command that opens the dialog for linking an instance.
    /// </summary>
    public class LinkInstanceCommand : DesktopCommand, AddIns.Frontend.WPF.Common.ILinkInstanceCommand
    {
        private readonly Func<IUserPermission> getUser;
        private readonly Func<LinkOccurrenceViewModel> vm;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LinkInstanceCommand class.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="getUser">Provides the current user permission.</param>
        /// <param name="vm">Provides the view model of the link dialog.</param>
        public LinkInstanceCommand(Mediator scope, Func<IUserPermission> getUser, Func<LinkOccurrenceViewModel> vm)
            : base(scope)
        {
            this.getUser = getUser;
            this.vm = vm;
        }
        #endregion // Constructors

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_LINK");
            }
        }

        protected override void ExecuteCore(object parameter)
        {
            // A fresh view model is taken from the factory on each run, so state from a previous
            // dialog is not reused.
            var vm = this.vm();
            DialogHelper.Show(new LinkOccurrenceView(), vm);
        }

        /// <summary>
        /// Gets all framework permissions that must be given for the user to be allowed to execute that command.
        /// </summary>
        /// <returns>All framework permissions that must be given for the user to be allowed to execute that command.</returns>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // The user permission is fetched when the check list is built, so it reflects the user
            // logged in at that moment.
            return new List<IStaticPermissionCheck>
                {
                    new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedDefaultEquipmentPermission(this.getUser())
                };
        }
    }
}
