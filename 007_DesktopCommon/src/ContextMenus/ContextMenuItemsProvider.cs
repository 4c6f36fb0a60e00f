using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.ContextMenus
{
    /// <summary>
    /// Builds a list's context menu for the selected items, in the order of the calls: commands
    /// (see CommandMenuItemDescriptor), separators, submenus and entries made by the caller.
    /// Separators at the start or the end, or next to another, are left out.
    /// </summary>
    public class ContextMenuItemsProvider
    {
        private readonly IEnumerable selection;
        private readonly IPerspectiveModule module;
        private readonly List<IContextMenuItemDescriptor> descriptors = new List<IContextMenuItemDescriptor>();

        public ContextMenuItemsProvider(IEnumerable selection, IPerspectiveModule module)
        {
            this.selection = selection;
            this.module = module;
        }

        public ContextMenuItemsProvider Add(IDesktopCommand command, Action<ContextMenuItemViewModel> configure = null)
        {
            descriptors.Add(new CommandMenuItemDescriptor(command, selection, false, configure));
            return this;
        }

        /// <summary>Shown even when the command cannot run now (then disabled).</summary>
        public ContextMenuItemsProvider AddAlways(IDesktopCommand command, Action<ContextMenuItemViewModel> configure = null)
        {
            descriptors.Add(new CommandMenuItemDescriptor(command, selection, true, configure));
            return this;
        }

        public ContextMenuItemsProvider AddIf(bool condition, IDesktopCommand command, Action<ContextMenuItemViewModel> configure = null)
        {
            return condition ? Add(command, configure) : this;
        }

        public ContextMenuItemsProvider AddSeparator()
        {
            descriptors.Add(new SeparatorMenuItemDescriptor());
            return this;
        }

        /// <summary>A submenu built by the caller on a provider for the same selection.</summary>
        public ContextMenuItemsProvider AddSubMenu(string title, Func<ContextMenuItemsProvider, ContextMenuItemsProvider> build)
        {
            descriptors.Add(new SubMenuItemDescriptor(title, build(new ContextMenuItemsProvider(selection, module))));
            return this;
        }

        /// <summary>A submenu holding the entries of a provider the caller built (010's equipment list submenus).</summary>
        public ContextMenuItemsProvider AddSubMenu(string title, ContextMenuItemsProvider subMenu)
        {
            descriptors.Add(new SubMenuItemDescriptor(title, subMenu));
            return this;
        }

        /// <summary>
        /// The "show or hide" entry of a pane: checked while TPane is shown in the perspective; it
        /// hides the pane then, else shows it with the focus on its TEntity items.
        /// </summary>
        public ContextMenuItemsProvider AddShowHidePaneEntry<TPane, TEntity>(string title, Mediator scope)
        {
            var entry = new ContextMenuItemViewModel(title, new DelegateCommand(() =>
            {
                var shownPane = module.Views.GetIfShown(typeof(TPane));
                if (shownPane != null)
                {
                    module.Views.Hide(shownPane);
                    return;
                }

                module.Views.Show(typeof(TPane));
                scope.Focus.Set(typeof(TPane), typeof(TEntity));
            }))
            {
                IsChecked = module.Views.IsVisible(typeof(TPane))
            };
            return AddExistingViewModel(entry);
        }

        /// <summary>The caption a provider used as a submenu shows.</summary>
        public string Title { get; set; }

        public ContextMenuItemsProvider AddExistingViewModel(ContextMenuItemViewModel viewModel)
        {
            descriptors.Add(new ManualCreatedMenuItemDescriptor(viewModel));
            return this;
        }

        public IList<ContextMenuItemViewModel> GetMenuItems()
        {
            var items = new List<ContextMenuItemViewModel>();
            foreach (var item in descriptors.Where(d => d.ShouldShow).Select(d => d.CreateMenuItemViewModel()))
            {
                if (item.IsSeparator && (items.Count == 0 || items.Last().IsSeparator))
                {
                    continue;
                }

                items.Add(item);
            }

            if (items.Count > 0 && items.Last().IsSeparator)
            {
                items.RemoveAt(items.Count - 1);
            }

            return items;
        }
    }
}
