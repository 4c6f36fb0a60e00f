/*
 * Picks the style for each item of a context menu whose items are ContextMenuItemViewModel
 * objects: separators get the "SeparatorStyle" resource and all others get "ContextMenuItemStyle".
 * Each style is found once with FindResource, from the first container that needs it, and cached
 * in this selector instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Torvoza.MVVM
{
    public class ContextMenuItemStyleSelector : System.Windows.Controls.StyleSelector
    {
        private Style contextMenuItemStyle = null;
        private Style separatorStyle = null;

        public override System.Windows.Style SelectStyle(object item, DependencyObject container)
        {
            var menuItem = item as ContextMenuItemViewModel;
            
            if (menuItem != null)
            {
                //return separator style for separator view models
                if (menuItem.IsSeparator)
                {
                    if (separatorStyle == null)
                        separatorStyle = (Style)((FrameworkElement)container).FindResource("SeparatorStyle");
                    return separatorStyle;
                }

                //general purpose context menu item style for all other view models
                if (contextMenuItemStyle == null)
                    contextMenuItemStyle = (Style)((FrameworkElement)container).FindResource("ContextMenuItemStyle");
                return contextMenuItemStyle;
            }

            // Any other item gets null, so WPF applies its default style.
            return null;
        }
    }
}
