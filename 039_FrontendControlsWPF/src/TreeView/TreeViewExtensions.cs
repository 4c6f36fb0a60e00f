/*
 * Helper for event handlers that finds the tree item an event's source element belongs to.
 */
using System.Windows;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Various helper functions for working with <see cref="ITreeItemViewModel" />.
    /// </summary>
    public static class TreeViewExtensions
    {
        /// <summary>
        /// Succeeds only for a FrameworkElement whose DataContext is an ITreeItemViewModel.
        /// Anything else, null included, yields null and false.
        /// </summary>
        public static bool IdentifyDataContext(object originalSource, out object dataContext)
        {
            if (originalSource is FrameworkElement element)
            {
                if (element.DataContext is ITreeItemViewModel model)
                {
                    dataContext = model;
                    return true;
                }
            }

            dataContext = null;
            return false;
        }
    }
}
