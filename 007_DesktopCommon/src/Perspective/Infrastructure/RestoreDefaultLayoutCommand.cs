/*
 * Desktop command that publishes a RestoreDefaultLayoutEvent through a messenger when executed.
 * The event carries the current perspective's module type, and the command requires no
 * permissions.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Perspective.Infrastructure
{
    public class RestoreDefaultLayoutCommand : DesktopCommand
    {
        private readonly IPerspectiveModule currentPerspective;
        /// <summary>
        /// Held as a factory rather than a messenger, so the messenger is fetched on each execution
        /// instead of at construction.
        /// </summary>
        private readonly Func<IMessenger> getMessenger;

        public RestoreDefaultLayoutCommand(Mediator scope, IPerspectiveModule currentPerspective, Func<IMessenger> getMessenger) : base(scope)
        {
            this.currentPerspective = currentPerspective;
            this.getMessenger = getMessenger;
        }

        public override string Title => Language.GetLang("LANG_RESTORE_DEFAULT_VALUES");

        /// <summary>
        /// The module type is read at execution time, and the parameter argument is not consulted.
        /// </summary>
        protected override void ExecuteCore(object parameter)
        {
            getMessenger().Publish(new RestoreDefaultLayoutEvent(currentPerspective.ModuleType));
        }

        /// <summary>
        /// Returns the base class's empty set, so no permission checks gate this command.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
