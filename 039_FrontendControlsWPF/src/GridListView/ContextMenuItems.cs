using System.Collections.Generic;
using System.Windows;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// A class acting as a list of items to be added to the context menu
    /// </summary>
    public class ContextMenuItems : List<ContextMenuItem>
    {
        /// <summary>
        /// Needs a public parameterless constructor so XAML can create the list.
        /// </summary>
        public ContextMenuItems() { }
    }
}
