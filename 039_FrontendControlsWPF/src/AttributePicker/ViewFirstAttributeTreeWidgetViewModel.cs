/*
 * Turns the attribute groups into a tree of nodes and keeps a case-insensitive set of hidden
 * attribute ids. Visibility is derived from that set. Every Show or Hide call changes the set and
 * then runs UpdateVisibility. That pass walks the flat node list, hides attributes whose id is in
 * the set, and hides groups that have no shown attribute below them. Double-clicking an item can
 * hide it first, depending on the rule, and then fires ItemDoubleClicked. Attributes that are in
 * use are hidden once the tree has been built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// The tree of available attributes: groups with their sub-groups and attributes. Attributes in
    /// use start hidden; hidden attributes stay hidden while searching, and a group shows only while
    /// one of its attributes does.
    /// </summary>
    public class ViewFirstAttributeTreeWidgetViewModel : ViewFirstTreeViewWidgetViewModel, IViewFirstAttributeTreeWidgetViewModel
    {
        private readonly HideItemsOnDoubleClick hideOnDoubleClickRule;
        /// <summary>
        /// Every node of the tree in depth-first pre-order, roots included, gathered once at
        /// construction. All visibility passes and id lookups scan this list.
        /// </summary>
        private readonly List<BaseTreeItemViewModel<AttributePickerItemContainer>> nodes;
        /// <summary>
        /// Ids are compared without case, so "Name" and "NAME" hide the same attribute.
        /// </summary>
        private readonly HashSet<string> hiddenStringIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ViewFirstAttributeTreeWidgetViewModel(IEnumerable<IAttributeGroup> availableAttributes, ITreeItemViewFactory itemViewFactory,
            Func<IAttribute, bool> inUseFunc, HideItemsOnDoubleClick hideOnDoubleClickRule)
            : this(BuildNodes(availableAttributes, itemViewFactory, inUseFunc), hideOnDoubleClickRule)
        {
            // This runs after the private constructor, so the node list exists before the in-use
            // attributes are hidden.
            HideTreeViewItemsFor(Attributes.Where(inUseFunc).Select(attribute => attribute.StringId));
        }

        /// <summary>
        /// The roots are built once and shared. The base class gets them together with a function
        /// that flattens them again on each call, and this class keeps its own flattened copy in
        /// nodes.
        /// </summary>
        private ViewFirstAttributeTreeWidgetViewModel(List<BaseTreeItemViewModel<AttributePickerItemContainer>> roots, HideItemsOnDoubleClick hideOnDoubleClickRule)
            : base(roots, () => roots.SelectMany(AllNodesOf).ToList(), global::Frontend.Controls.WPF.TreeView.UseVirtualization.No)
        {
            this.hideOnDoubleClickRule = hideOnDoubleClickRule;
            // The cast holds because BuildNode creates every node as BaseTreeItemViewModel of
            // AttributePickerItemContainer.
            nodes = roots.SelectMany(AllNodesOf).Cast<BaseTreeItemViewModel<AttributePickerItemContainer>>().ToList();
            ItemDoubleClicked = new WeakEvent<AttributePickerItemContainer>();
            foreach (var node in nodes)
            {
                var container = node.Model;
                // Copying the model into a local gives each lambda its own container. Each node
                // may then become visible only while IsShown holds for that container.
                node.CanBeMadeVisible = () => IsShown(container);
            }
        }

        public WeakEvent<AttributePickerItemContainer> ItemDoubleClicked { get; set; }

        /// <summary>
        /// Only nodes whose model is an IAttribute pass OfType, so group nodes are left out.
        /// </summary>
        private IEnumerable<IAttribute> Attributes => nodes.Select(node => node.Model.Model).OfType<IAttribute>();

        public IEnumerable<IAttributeDescriptor> GetAvilableAttributes()
        {
            // Keeps the attributes that are not hidden and have a descriptor. The result is copied
            // into a list so that later Hide calls do not change it.
            return Attributes.Where(IsVisible).OfType<IDescriptorAttribute>().Select(attribute => attribute.AttributeDescriptor).ToList();
        }

        /// <summary>
        /// Offers the attribute again; with makeSelected it becomes the selection and its groups
        /// open so that it is seen.
        /// </summary>
        public void ShowTreeViewItemFor(string stringId, bool makeSelected)
        {
            // A null id is ignored and does not trigger a visibility pass.
            if (stringId == null)
            {
                return;
            }

            // Removing an id that was not hidden leaves the set unchanged, but the visibility pass
            // still runs.
            hiddenStringIds.Remove(stringId);
            UpdateVisibility();
            if (!makeSelected)
            {
                return;
            }

            // One attribute can sit in several groups. Every matching node is selected, and each
            // of its ancestors is expanded up to the root.
            foreach (var node in NodesFor(stringId))
            {
                node.IsSelected = true;
                for (var parent = node.Parent; parent != null; parent = parent.Parent)
                {
                    parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Replaces the hidden set instead of adding to it. Attributes hidden before and missing
        /// from stringIds become visible again.
        /// </summary>
        public void HideOnly(IEnumerable<string> stringIds)
        {
            hiddenStringIds.Clear();
            HideTreeViewItemsFor(stringIds);
        }

        public void HideTreeViewItemsFor(IEnumerable<string> stringIds)
        {
            // Null ids are skipped. Attributes without an id therefore stay visible, which matches
            // IsVisible.
            foreach (var stringId in stringIds.Where(id => id != null))
            {
                hiddenStringIds.Add(stringId);
            }

            UpdateVisibility();
        }

        public void HideTreeViewitemFor(string stringId)
        {
            HideTreeViewItemsFor(new[] { stringId });
        }

        public void HideFromAvailableAttributesList(IEnumerable<AttributePickerItemContainer> containers)
        {
            // Expands each container to its SubTree, keeps the models that are attributes, and
            // hides their ids. A double-clicked group therefore hides the attributes beneath it.
            HideTreeViewItemsFor(containers.SelectMany(container => container.SubTree()).Select(container => container.Model).OfType<IAttribute>().Select(attribute => attribute.StringId));
        }

        public bool IsVisible(IAttribute attribute)
        {
            // An attribute without an id can never be hidden.
            return attribute.StringId == null || !hiddenStringIds.Contains(attribute.StringId);
        }

        public void ForceClearSelection()
        {
            Selection = null;
        }

        protected override void OnTreeViewItemDoubleClicked(object treeItemModel)
        {
            // Models that are not picker containers are ignored, and the event is not fired for
            // them.
            var container = treeItemModel as AttributePickerItemContainer;
            if (container == null)
            {
                return;
            }

            // Hiding happens before the event fires, so handlers already see the item removed from
            // the available list.
            if (hideOnDoubleClickRule == HideItemsOnDoubleClick.Yes)
            {
                HideFromAvailableAttributesList(new[] { container });
            }

            ItemDoubleClicked.Fire(container);
        }

        private IEnumerable<ITreeItemViewModel> NodesFor(string stringId)
        {
            // Uses the same ignore-case comparison as the hidden set, so lookups agree with
            // hiding.
            return nodes.Where(node => node.Model.Model is IAttribute attribute && string.Equals(attribute.StringId, stringId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// An attribute shows unless hidden; a group while any attribute below it shows.
        /// </summary>
        private bool IsShown(AttributePickerItemContainer container)
        {
            var attribute = container.Model as IAttribute;
            // Recursive for groups. For example, a group whose only sub-group holds one hidden
            // attribute is hidden, because Any finds no shown child at either level. A group with
            // no children at all is never shown.
            return attribute != null ? IsVisible(attribute) : container.Children.Any(IsShown);
        }

        private void UpdateVisibility()
        {
            foreach (var node in nodes)
            {
                var shown = IsShown(node.Model);
                // A node that is about to be hidden is deselected first, so the selection never
                // points at an invisible item.
                if (!shown && node.IsSelected)
                {
                    node.IsSelected = false;
                }

                node.IsVisible = shown;
            }
        }

        private static IEnumerable<ITreeItemViewModel> AllNodesOf(ITreeItemViewModel node)
        {
            // Yields the node before its descendants, which gives the depth-first pre-order used
            // by nodes.
            return new[] { node }.Concat(node.Children.SelectMany(AllNodesOf));
        }

        private static List<BaseTreeItemViewModel<AttributePickerItemContainer>> BuildNodes(IEnumerable<IAttributeGroup> groups, ITreeItemViewFactory itemViewFactory, Func<IAttribute, bool> inUseFunc)
        {
            // Each top-level group becomes a root node with no parent.
            return groups.Select(group => BuildNode(ContainerFor(group, inUseFunc), itemViewFactory, null)).ToList();
        }

        private static AttributePickerItemContainer ContainerFor(IAttributeGroup group, Func<IAttribute, bool> inUseFunc)
        {
            // Sub-groups come before the group's own attributes in each group's children. An
            // attribute container gets an empty child list.
            var children = group.Groups.Select(subGroup => ContainerFor(subGroup, inUseFunc))
                .Concat(group.Attributes.Select(attribute => new AttributePickerItemContainer(attribute, Enumerable.Empty<AttributePickerItemContainer>(), inUseFunc)));
            return new AttributePickerItemContainer(group, children, inUseFunc);
        }

        private static BaseTreeItemViewModel<AttributePickerItemContainer> BuildNode(AttributePickerItemContainer container, ITreeItemViewFactory itemViewFactory, ITreeItemViewModel parent)
        {
            var node = new BaseTreeItemViewModel<AttributePickerItemContainer>(container, itemViewFactory.CreateItemView()) { Parent = parent };
            // Children are built depth-first with this node as their parent. They are kept in a
            // list so that the hierarchy decorator returns the same node instances on every call.
            var children = container.Children.Select(child => (ITreeItemViewModel<AttributePickerItemContainer>)BuildNode(child, itemViewFactory, node)).ToList();
            node.Decorate(new CustomLabelTreeViewDecorator<AttributePickerItemContainer>(node, model => model.Label));
            node.Decorate(new HierarchyTreeViewDecorator<AttributePickerItemContainer, AttributePickerItemContainer>(node, model => children));
            // Empty search text yields null, which applies no match. Otherwise the label must
            // contain the text, ignoring case under the current culture: "name" matches "Customer
            // Name". A null label never matches.
            node.Decorate(new SearchableTreeViewDecorator<AttributePickerItemContainer>(node,
                (model, text) => string.IsNullOrEmpty(text) ? (bool?)null : model.Label != null && model.Label.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0));
            return node;
        }
    }
}
