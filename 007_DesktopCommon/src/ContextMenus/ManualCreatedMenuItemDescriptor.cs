/*
 * Wraps an already built context-menu view model as a descriptor that is always shown.
 */
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.ContextMenus
{
    internal class ManualCreatedMenuItemDescriptor : IContextMenuItemDescriptor
    {
        readonly ContextMenuItemViewModel viewModelToAdd;

        public ManualCreatedMenuItemDescriptor(ContextMenuItemViewModel viewModelToAdd)
        {
            this.viewModelToAdd = viewModelToAdd;
        }

        public bool ShouldShow
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the stored instance, not a new one, so every call hands back the same view model
        /// object.
        /// </summary>
        public ContextMenuItemViewModel CreateMenuItemViewModel()
        {
            return viewModelToAdd;
        }
    }
}
