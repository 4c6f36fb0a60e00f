/*
 * Picks a toolbar item template from the runtime type of the bound view model. The owning control
 * fills the five template properties, and an item that matches none of the type checks gets
 * ButtonDataTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.Toolbar.GaltenixToolbar
{
    public class ToolbarButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ButtonDataTemplate { get; set; }

        public DataTemplate DropdownButtonDataTemplate { get; set; }

        public DataTemplate ToggleButtonDataTemplate { get; set; }

        public DataTemplate SplitButtonDataTemplate { get; set; }

        public DataTemplate RefreshableSplitButtonTemplate { get; set; }

        /// <summary>
        /// Checks run top to bottom and the first match wins, so an item that matches several types
        /// gets the earliest template. A template property left unset comes back as null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ToolbarDropdownButtonViewModel)
            {
                return DropdownButtonDataTemplate;
            }

            if (item is ToggleRefreshableIconToolbarButtonViewModel)
            {
                return ToggleButtonDataTemplate;
            }

            if (item is SplitButtonViewModel)
            {
                return SplitButtonDataTemplate;
            }

            if (item is RefreshableSplitButtonViewModel)
            {
                return RefreshableSplitButtonTemplate;
            }

            return ButtonDataTemplate;
        }
    }
}
