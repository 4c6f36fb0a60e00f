/*
 * Descriptor that is always shown and builds its item with the parameterless view-model
 * constructor.
 */
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure;

namespace Desktop.Common.ContextMenus
{
    class SeparatorMenuItemDescriptor : IContextMenuItemDescriptor
    {
        public bool ShouldShow
        {
            get { return true; }
        }

        /// <summary>
        /// A new instance is created on every call, so separate menus never share this item.
        /// </summary>
        public ContextMenuItemViewModel CreateMenuItemViewModel()
        {
            return new ContextMenuItemViewModel();
        }
    }
}
