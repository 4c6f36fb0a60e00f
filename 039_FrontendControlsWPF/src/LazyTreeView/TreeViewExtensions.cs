using System.Windows.Controls;

namespace Frontend.Controls.WPF.LazyTreeView
{
    public static class TreeViewExtensions
    {
        /// <summary>
        /// Depth-first search for the container of o, starting at this control's items.
        /// </summary>
        public static TreeViewItem FindTreeViewItemRecursive(this ItemsControl ic, object o)
        {
            // Search for the object model in first level children (recursively)
            if (ic.ItemContainerGenerator.ContainerFromItem(o) is TreeViewItem tvi)
                return tvi;

            // Loop through user object models
            foreach (object child in ic.Items)
            {
                // Get the TreeViewItem associated with the iterated object model
                var childContainer = ic.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;

                // Skips items without a container, so later siblings are still examined.
                if (childContainer == null)
                    continue;

                // Search in the next level of the hierarchy
                tvi = childContainer.FindTreeViewItemRecursive(o);
                if (tvi != null)
                    return tvi;
            }

            return null;
        }
    }
}
