/*
 * Lets a GridListView carry a list of context menu items through an attached property. Each
 * assigned list is turned into the view models the grid displays. When the property changes,
 * ItemsChanged builds one view model per item and assigns the list to the grid's ContextMenuItems.
 * It then subscribes handlers that pass the grid's opening and closing events on to every item in
 * that list. Assigning null gives the grid an empty view model list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Frontend.Controls.WPF.ContextMenu;

using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Provides the context menu items a grid list view should display.
    /// </summary>
    public static class ContextMenuService
    {
        /// <summary>
        /// Identifies the Items dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.RegisterAttached("Items", typeof(ContextMenuItems), typeof(ContextMenuService),
                                                new UIPropertyMetadata(null, ItemsChanged));

        public static ContextMenuItems GetItems(GridListView gridListView)
        {
            // This returns null until a list has been set, because the metadata default is null.
            var value = gridListView.GetValue(ItemsProperty) as ContextMenuItems;
            return value;
        }

        public static void SetItems(GridListView gridListView, ContextMenuItems contextMenuItems)
        {
            gridListView.SetValue(ItemsProperty, contextMenuItems);
        }

        /// <summary>
        /// Changed handler for the Items property.
        /// </summary>
        private static void ItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridListView = (GridListView) d;
            var contextMenuItemViewModels = new List<ContextMenuItemViewModel>();
            var items = (ContextMenuItems) e.NewValue;
            // A null value clears the displayed items.
            if (items == null)
            {
                gridListView.ContextMenuItems = contextMenuItemViewModels;
                return;
            }
            items
                .Select(c => c.CreateContextItemViewModelFromContextMenuItem(gridListView))
                .ForEach(contextMenuItemViewModels.Add);

            gridListView.ContextMenuItems = contextMenuItemViewModels;


            // The handlers capture this particular items list, so the grid's events reach exactly
            // the items assigned in this change.
            gridListView.ContextMenuOpening += (s, args) =>
            {
                items.ForEach(c => c.OnContextMenuOpening(s, args));
            };

            gridListView.ContextMenuClosing += (s, args) =>
            {
                items.ForEach(c => c.OnContextMenuClosing(s, args));
            };
        }
    }
}
