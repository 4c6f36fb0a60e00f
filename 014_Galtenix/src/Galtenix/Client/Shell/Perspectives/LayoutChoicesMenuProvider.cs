/*
 * Exposes the perspective module's layout choices as the items of a layout menu that is always
 * visible and enabled.
 */
using System.Collections.Generic;
using Galtenix.Client;
using Infrastructure.Notification;
using Infrastructure.Extensions;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar.Controls;

namespace Galtenix.Client.Shell.Perspectives
{
    internal class LayoutChoicesMenuProvider : MenuItemProviderBase, ILayoutMenuProvider
    {
        private readonly IPerspectiveModule moduleManager;

        public LayoutChoicesMenuProvider(IPerspectiveModule moduleManager)
        {
            this.moduleManager = moduleManager;
        }

        public override bool CanBeVisible { get { return true; } }
        public override bool IsEnabled { get { return true; } }
        protected override IList<object> GetMenuItems()
        {
            // Each layout choice becomes one menu item, in the order LayoutChoices yields them;
            // items are typed as object so the base class can accept any kind.
            return this.moduleManager.LayoutChoices.Cast<object>();
        }
    }
}
