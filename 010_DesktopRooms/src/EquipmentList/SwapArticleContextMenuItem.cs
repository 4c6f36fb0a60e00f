/*
 * Provides the "switch article" context menu entry. The view model enables itself only when every
 * selected occurrence in the mediator scope is swappable. It builds its submenu on demand from the
 * injected provider's items. The menu item class resolves its article swapper from the DI
 * container on first access.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.EquipmentList
{
    public class SwapArticleContextMenuItem : ContextMenuItem
    {
        private IArticleSwapper swapper;

        /// <summary>
        /// Resolved from the container on the first read and cached afterward.
        /// </summary>
        private IArticleSwapper Swapper => swapper ?? (swapper = Container.Instance.Get<IArticleSwapper>());
    }

    public class SwapArticleContextMenuItemViewModel : ContextMenuItemViewModel, ISubMenuBuilder
    {
        private readonly ISwapArticleMenuItemProvider menuItemProvier;

        public SwapArticleContextMenuItemViewModel(Mediator scope, ISwapArticleMenuItemProvider menuItemProvier)
        {
            this.menuItemProvier = menuItemProvier;
            Header = Language.GetLang("LANG_SWITCH_ARTICLE");
            IsSeparator = false;
            SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>();
            // The handler runs after each change to the occurrence selection in this scope, so
            // IsEnabled follows the current selection.
            scope.For<Occurrence>().Selection.Changed.After += OnSelectionChanged;
        }

        public void BuildSubMenu()
        {
            // The submenu is cleared before it is rebuilt, so opening the menu again does not
            // duplicate entries.
            SubMenuItems.Clear();


            IList<object> menuItems = menuItemProvier.MenuItems;
            // With a null or empty provider list, the submenu stays empty.
            if (menuItems == null || menuItems.Count == 0)
            {
                return;
            }

            foreach (object menuItem in menuItems)
            {
                // Each provider item must be a ContextMenuItemViewModel, or the cast throws
                // InvalidCastException.
                SubMenuItems.Add((ContextMenuItemViewModel) menuItem);
            }
        }

        private void OnSelectionChanged(IList<Occurrence> obj)
        {
            // An empty selection disables the entry. With three selected occurrences and one of
            // them not swappable, it is also disabled.
            bool enabled = obj.Count > 0 && obj.All(o => o.IsSwappable);
            IsEnabled = enabled;
        }
    }
}
