/*
 * Supplies the WPF MenuItem objects for a tree's context menu.
 */
using System.Windows.Controls;

namespace Frontend.Controls.WPF.TreeView {
    using System.Collections.Generic;

    public interface IContextMenuItemsProvider {
        
        IEnumerable<MenuItem> GetContextMenuItems();
    }
}
