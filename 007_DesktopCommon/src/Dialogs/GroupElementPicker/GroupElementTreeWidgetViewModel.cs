/*
 * Tree widget view model for the picker that shows or hides items by element id or by container,
 * and forwards item double-clicks. At construction it hooks the DoubleClick of every item view in
 * the source tree, so only items present at that point are wired. Each double-click fires
 * ItemDoubleClicked and then, when HideItemsOnDoubleClick.Yes was chosen, hides the clicked
 * element or group. Lookups walk the whole tree through Source, matching elements by StringId and
 * groups by reference to their model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Desktop.Common.Extensions;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class GroupElementTreeWidgetViewModel : TreeViewWidgetViewModel
    {
        private readonly HideItemsOnDoubleClick hideItemsOnDoubleClick;

        public enum HideItemsOnDoubleClick
        {
            Yes,
            No
        }

        public WeakEvent<GroupElementPickerItemContainer> ItemDoubleClicked { get; set; }

        public GroupElementTreeWidgetViewModel(TreeViewWidgetView view, IEnumerable<ITreeItemViewModel> source,
            HideItemsOnDoubleClick hideItemsOnDoubleClick,
            UseVirtualization useVirtualization) : base(view, source, useVirtualization, true)
        {
            this.hideItemsOnDoubleClick = hideItemsOnDoubleClick;

            ItemDoubleClicked = new WeakEvent<GroupElementPickerItemContainer>();

            IsTabStop = false;
            SubscribeToItemViewEvents(source);

            view.ShowSearch.Fire(false);
        }

        /// <summary>
        /// Makes the element visible, then makes every ancestor visible and expanded, so the
        /// element can actually be reached in the tree.
        /// </summary>
        public void ShowTreeViewItemFor(string stringId)
        {
            var item = GetTreeViewItemFor(stringId);
            item.IsVisible = true;
            ShowParentsRecursively(item);
        }

        public void HideTreeViewItemsFor(IEnumerable<string> stringIds) =>
            stringIds.ForEach(HideTreeViewItemFor);

        public void HideFromAvailableGroupElementsList(IEnumerable<GroupElementPickerItemContainer> containers) =>
           containers.ForEach(HideFromAvailableGroupElementsList);

        /// <summary>
        /// Throws InstanceNotFoundException, via GetTreeViewItemFor, when no element carries the
        /// id.
        /// </summary>
        internal void HideTreeViewItemFor(string stringId)
        {
            GetTreeViewItemFor(stringId).IsVisible = false;
        }


        /// <summary>
        /// Hides the given item itself as well as all of its descendants, depth first.
        /// </summary>
        private static void HideAllChildrenRecursively(ITreeItemViewModel treeviewItem)
        {
            treeviewItem.IsVisible = false;
            foreach (var child in treeviewItem.Children)
                HideAllChildrenRecursively(child);
        }

        private static void ShowParentsRecursively(ITreeItemViewModel treeviewItem)
        {
            ITreeItemViewModel itemVm = treeviewItem;
            while (itemVm.Parent != null)
            {
                itemVm.Parent.IsVisible = true;
                itemVm.Parent.IsExpanded = true;
                itemVm = itemVm.Parent;
            }
        }

        /// <summary>
        /// Elements are found by their StringId. Any other model must be a group, otherwise
        /// ThrowIfNull stops here.
        /// </summary>
        private void HideFromAvailableGroupElementsList(GroupElementPickerItemContainer container)
        {
            var group = container.Model as IAvailableGroup;
            var element = container.Model as IAvailableGroupElement;

            if (element != null)
            {
                GetTreeViewItemFor(element.StringId).IsVisible = false;
                return;
            }

            group.ThrowIfNull(nameof(group));
            // Finds the tree item whose container model is this exact group instance; Single
            // throws if no item or more than one item matches.
            var groupTreeViewItem = Source.Map(t=>true, t => t.Children)
                .Single(treeViewItem => ReferenceEquals(((GroupElementPickerItemContainer) treeViewItem.Item).Model, group));

            groupTreeViewItem.IsVisible = false;
            HideAllChildrenRecursively(groupTreeViewItem);
        }

        private void SubscribeToItemViewEvents(IEnumerable<ITreeItemViewModel> source) =>
           source.Map(t => true, t => t.Children)
               .OfType<BaseTreeItemViewModel<GroupElementPickerItemContainer>>()
               .Select(vm => vm.View)
               .Cast<GroupElementPickerItemView>()
               .ForEach(itemView => itemView.DoubleClick += OnItemViewDoubleClicked);

        private void OnItemViewDoubleClicked(GroupElementPickerItemContainer item)
        {
            // Subscribers are notified before the item gets hidden.
            ItemDoubleClicked.Fire(item);

            if (hideItemsOnDoubleClick == HideItemsOnDoubleClick.Yes)
                HideFromAvailableGroupElementsList(item);
        }

        /// <summary>
        /// Returns the first element item, in traversal order, whose StringId equals the id. Group
        /// items never match, and a missing id throws instead of returning null.
        /// </summary>
        private ITreeItemViewModel GetTreeViewItemFor(string stringId)
        {
            foreach (var treeViewItem in Source.Map(t=>true, t => t.Children))
            {
                var itemAsContainer = treeViewItem.Item as GroupElementPickerItemContainer;
                var model = itemAsContainer?.Model as IAvailableGroupElement;

                if (model != null && model.StringId == stringId)
                    return treeViewItem;
            }
            throw new InstanceNotFoundException("Unable to find the item in the treeview");
        }
    }
}
