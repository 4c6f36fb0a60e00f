/*
 * Builds the picker's tree view model from a set of available groups. Groups are first wrapped
 * into nested containers. Those containers are then turned into tree item view models, with the
 * label, the search rule and the recursive children set up the same way at every level. Each item
 * starts visible only if something under it is not yet in use, as judged by the injected
 * predicate. The result gets a tree view that is not a tab stop, the double-click hide option
 * given to the constructor, and virtualization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Extensions;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Extensions;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public class GroupElementTreeWidgetFactory
    {
        /// <summary>
        /// Decides for each element whether it is already in use. Elements in use start hidden, and
        /// a group starts hidden when every element below it is in use.
        /// </summary>
        private readonly Func<IAvailableGroupElement, bool> isInUseFunc;
        private readonly GroupElementTreeWidgetViewModel.HideItemsOnDoubleClick hideItemsOnDoubleClick;

        public GroupElementTreeWidgetFactory(
            Func<IAvailableGroupElement, bool> isInUseFunc,
            GroupElementTreeWidgetViewModel.HideItemsOnDoubleClick hideItemsOnDoubleClick)
        {
            this.isInUseFunc = isInUseFunc;
            this.hideItemsOnDoubleClick = hideItemsOnDoubleClick;
        }

        public GroupElementTreeWidgetViewModel BuildTreeView(IEnumerable<IAvailableGroup> availableGroups)
        {
            // The top level and every child level get the same item factory, label and search
            // rule, so searching works at any depth.
            var viewModels = RecursiveWrapInItemContainer(availableGroups)
                .Select(CreateTreeViewItemForContainer)
                .WithLabel(group => group.Model.Label)
                .SearchBy(MatchesSearchCriteria)
                .RecursiveChildren(group =>
                {                    
                    return group.Children
                        .ToTreeView(CreateTreeViewItemForContainer)
                        .SearchBy(MatchesSearchCriteria)
                        .WithLabel(groupOrAttribute => groupOrAttribute.Model.Label);
                });

            return new GroupElementTreeWidgetViewModel(new TreeViewWidgetView { IsTabStop = false }, 
                viewModels, 
                hideItemsOnDoubleClick,
                UseVirtualization.Yes);
        }

        /// <summary>
        /// Culture-aware, case-insensitive substring match on the label; for example, "Temp"
        /// matches "room temperature". It never returns null despite the nullable return type.
        /// </summary>
        private static bool? MatchesSearchCriteria(GroupElementPickerItemContainer container, string searchString) =>
            container.Model.Label.Contains(searchString, StringComparison.CurrentCultureIgnoreCase);

        private static IEnumerable<GroupElementPickerItemContainer> RecursiveWrapInItemContainer(IEnumerable<IAvailableGroup> groups)
        {
            var containers = new List<GroupElementPickerItemContainer>();
            foreach (var group in groups)
            {
                // A group that has any elements gets only those elements as children, and its
                // subgroups are not wrapped. A group with null or no elements gets its wrapped
                // subgroups instead, recursing down the tree.
                containers.Add(group.GroupElements != null && group.GroupElements.Any()
                    ? CreateContainerForGroup(group, group.GroupElements)
                    : new GroupElementPickerItemContainer(group, RecursiveWrapInItemContainer(group.SubGroups)));
            }

            return containers;
        }

        private static GroupElementPickerItemContainer CreateContainerForGroup(IAvailableGroup group,
           IEnumerable<IAvailableGroupElement> groupElements)
        {
            return new GroupElementPickerItemContainer(group,
                groupElements.Select(groupElement => new GroupElementPickerItemContainer(groupElement)));
        }

        private BaseTreeItemViewModel<GroupElementPickerItemContainer> CreateTreeViewItemForContainer(
           GroupElementPickerItemContainer container) =>
           new BaseTreeItemViewModel<GroupElementPickerItemContainer>(container, new GroupElementPickerItemView(),
               false)
           { IsVisible = DetermineTreeItemVisibility(container) };

        private bool DetermineTreeItemVisibility(GroupElementPickerItemContainer container)
        {
            var visible = true;

            var group = container.Model as IAvailableGroup;
            var groupelement = container.Model as IAvailableGroupElement;

            if (groupelement != null)
                visible = !isInUseFunc(groupelement);
            else if (group != null)
            {
                // Collects the elements of all nested subgroups plus the group's own, with Union
                // dropping duplicates, and hides the group only if all of them are in use. For
                // example, elements A and B with only A in use keep the group visible. A group
                // with no elements at all is hidden, because All over an empty set is true.
                visible = !group.SubGroups.Map(g => true, g => g.SubGroups)
                    .SelectMany(g => g.GroupElements)
                    .Union(group.GroupElements)
                    .All(isInUseFunc);
            }

            return visible;
        }
    }
}
