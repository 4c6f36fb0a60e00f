/*
 * A layout menu provider that is always visible and enabled and does not override GetMenuItems; it
 * only keeps the messenger factory and the perspective module passed to it.
 */
using Galtenix.Client;
using Frontend.Infrastructure.Notification;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar.Controls;
using System;

namespace Galtenix.Client.Shell.Perspectives
{
    internal class LayoutMenuProvider : MenuItemProviderBase, ILayoutMenuProvider
    {
        /// <summary>
        /// A factory rather than a messenger, so the messenger is obtained only when the delegate
        /// is invoked.
        /// </summary>
        private readonly Func<IMessenger> getMessenger;
        private readonly IPerspectiveModule currentPerspective;

        public LayoutMenuProvider(Func<IMessenger> getMessenger, IPerspectiveModule currentPerspective)
        {
            this.getMessenger = getMessenger;
            this.currentPerspective = currentPerspective;
        }

        public override bool CanBeVisible { get { return true; } }
        public override bool IsEnabled { get { return true; } }
    }
}
