/*
 * Context menu provider whose GetContextMenuItems always returns an empty sequence of menu items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Frontend.Controls.WPF.TreeView
{
    public class EmptyContextMenuItemsProvider : IContextMenuItemsProvider
    {
        public IEnumerable<MenuItem> GetContextMenuItems()
        {
            return Enumerable.Empty<MenuItem>();
        }
    }
}
