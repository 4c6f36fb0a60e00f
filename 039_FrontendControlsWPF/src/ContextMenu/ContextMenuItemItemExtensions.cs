/*
 * Walks a tree of context menu view models depth first and asks every command that implements
 * ICanRaiseCanExecuteChanged to raise its CanExecuteChanged, so bound menu entries re-query
 * whether they are enabled.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;

namespace Frontend.Controls.WPF.ContextMenu
{
    public static class ContextMenuItemItemExtensions
    {
        public static void RecursivelyRaiseCanExecuteOnCommands(this IEnumerable<ContextMenuItemViewModel> contextMenuItems)
        {
            if (contextMenuItems == null)
            {
                return;
            }

            foreach (var contextMenuItemViewModel in contextMenuItems)
            {
                if (contextMenuItemViewModel.SubMenuItems != null && contextMenuItemViewModel.SubMenuItems.Count > 0)
                {
                    // Sub-items are refreshed before the command of the item that owns them.
                    RecursivelyRaiseCanExecuteOnCommands(contextMenuItemViewModel.SubMenuItems);
                }

                (contextMenuItemViewModel.Command as ICanRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();
            }
        }
    }
}
