/*
 * Describes an always-shown menu entry with a submenu: each CreateMenuItemViewModel call asks the
 * provider for items and puts them under the title.
 */
using System.Collections.ObjectModel;
using Frontend.Controls.WPF.ContextMenu;

namespace Desktop.Common.ContextMenus
{
    internal class SubMenuItemDescriptor : IContextMenuItemDescriptor
    {
        private readonly string title;
        private readonly ContextMenuItemsProvider subMenuItemsProvider;

        public SubMenuItemDescriptor(string title, ContextMenuItemsProvider subMenuItemsProvider)
        {
            this.title = title;
            this.subMenuItemsProvider = subMenuItemsProvider;
        }

        public bool ShouldShow
        {
            get { return true; }
        }

        public ContextMenuItemViewModel CreateMenuItemViewModel()
        {
            // The provider is queried here rather than in the constructor, so each built menu gets
            // the items current at that moment.
            var menuItems = subMenuItemsProvider.GetMenuItems();
            // The item list is copied into a new ObservableCollection set as SubMenuItems.
            return new ContextMenuItemViewModel(title, null)
            {
                SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>(menuItems)
            };
        }
    }
}
