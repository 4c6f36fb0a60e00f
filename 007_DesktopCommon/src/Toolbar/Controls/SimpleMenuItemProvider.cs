/*
 * Wraps a fixed sequence of context-menu item view models as a menu item provider. Visibility and
 * enablement are worked out from that sequence on every read, and GetMenuItems hands the same
 * items back as plain objects.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.ContextMenu;
using Infrastructure.Extensions;

namespace Desktop.Common.Toolbar.Controls
{
    public class SimpleMenuItemProvider : MenuItemProviderBase
    {
        private readonly IEnumerable<ContextMenuItemViewModel> buttons;

        public SimpleMenuItemProvider(IEnumerable<ContextMenuItemViewModel> buttons)
        {
            this.buttons = buttons;
        }

        public override bool CanBeVisible
        {
            // A null or empty sequence hides the provider.
            get { return buttons != null && buttons.Any(); }
        }

        public override bool IsEnabled
        {
            get { return buttons != null && buttons.Any(b => b.IsEnabled); }
        }

        public static IMenuItemProvider Create(IEnumerable<ContextMenuItemViewModel> buttons)
        {
            return new SimpleMenuItemProvider(buttons);
        }

        protected override IList<object> GetMenuItems()
        {
            // Enumerates buttons afresh on each call, so a lazy sequence is evaluated again every
            // time.
            return buttons.Cast<object>().AsList();
        }
    }
}
