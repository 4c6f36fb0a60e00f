using System.Collections.ObjectModel;
using System.Linq;
using Frontend.Controls.WPF.ContextMenu;

namespace Frontend.Controls.WPF.GridListView
{
    public partial class ContextMenuItem
    {
        /// <summary>
        /// The menu entry the grid shows for this item: its title, command, parameter and shortcut text, with
        /// one entry per sub-item. The item keeps it as ViewModel and follows later changes of its sub-items.
        /// </summary>
        internal ContextMenuItemViewModel CreateContextItemViewModelFromContextMenuItem(GridListView gridListView)
        {
            ViewModel = new ContextMenuItemViewModel(Title, Command, CommandParameter)
            {
                InputGestureText = InputGestureText,
                SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>(
                    SubItems.Select(subItem => subItem.CreateContextItemViewModelFromContextMenuItem(gridListView)))
            };
            SubItems.CollectionChanged += (sender, args) => SubItemsCollectionChanged(gridListView, args);
            return ViewModel;
        }
    }
}
