/*
 * Toolbar command that asks for the current perspective's layout to be reset to its defaults.
 * Executing it publishes a RestoreDefaultLayoutEvent carrying the perspective's module type
 * through the messenger, and subscribers to that event do the reset. It requires no minimum
 * permissions.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Perspective;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;

namespace SYVARO.Toolbar.ViewModels.Configuration.Layout
{
    internal class RestoreDefaultLayoutCommand : DesktopCommand
    {
        private readonly IPerspectiveModule currentPerspective;
        /// <summary>
        /// The factory is called on each execution rather than at construction, so the messenger
        /// used is whichever one the factory returns at that moment.
        /// </summary>
        private readonly Func<IMessenger> getMessenger;

        public RestoreDefaultLayoutCommand(Frontend.Infrastructure.Notification.Mediator scope, IPerspectiveModule currentPerspective, Func<IMessenger> getMessenger)
            : base(scope)
        {
            this.currentPerspective = currentPerspective;
            this.getMessenger = getMessenger;
        }

        public override string Title
        {
            get { return Languages.Language.GetLang("LANG_RESTORE_DEFAULT_VALUES"); }
        }

        protected override void ExecuteCore(object parameter)
        {
            getMessenger().Publish(new RestoreDefaultLayoutEvent(currentPerspective.ModuleType));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
