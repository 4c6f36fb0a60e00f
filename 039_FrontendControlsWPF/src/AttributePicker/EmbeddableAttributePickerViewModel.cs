/*
 * Wraps an attribute tree widget so that a host view can embed it. Populate builds the tree from a
 * data provider's attribute hierarchy. The selection is read back as distinct attribute
 * descriptors, or forwarded as a single item through SelectionChanged. Every other member goes
 * through the current tree, which is null until Populate runs, so before that the queries return
 * empty results and the hide calls do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// The attribute tree hosted in another view (e.g. the attribute configuration editor): the
    /// selected attributes are what the host takes.
    /// </summary>
    public class EmbeddableAttributePickerViewModel : ViewModelBase, IEmbeddableAttributePickerViewModel
    {
        private readonly IViewFirstAttributeTreeWidgetFactory treeWidgetFactory;
        /// <summary>
        /// Null until the first Populate, then replaced by a new tree on each later call.
        /// </summary>
        private IViewFirstAttributeTreeWidgetViewModel treeViewModel;

        public EmbeddableAttributePickerViewModel(IViewFirstAttributeTreeWidgetFactory treeWidgetFactory)
        {
            this.treeWidgetFactory = treeWidgetFactory;
            // Created here so hosts can subscribe before any tree exists; the tree's own event is
            // only hooked up in Populate.
            SelectionChanged = new WeakEvent<ILabeledItem>();
        }

        public IViewFirstAttributeTreeWidgetViewModel TreeViewModel
        {
            get => treeViewModel;
            private set
            {
                treeViewModel = value;
                Notify(nameof(TreeViewModel));
            }
        }

        /// <summary>
        /// Fired with the first selected attribute or group (null when nothing is selected).
        /// </summary>
        public WeakEvent<ILabeledItem> SelectionChanged { get; set; }

        public void Populate(IAttributeDataProvider attributeDataProvider)
        {
            // The handler is detached from the old tree first, so a replaced tree can no longer
            // raise SelectionChanged here when Populate is called again.
            TreeViewModel?.SelectionChanged.RemoveHandler(OnTreeSelectionChanged);
            TreeViewModel = treeWidgetFactory.BuildTreeView(attributeDataProvider.GetAllAvailableAttributesAsHierarchy());
            TreeViewModel.SelectionChanged += OnTreeSelectionChanged;
        }

        /// <summary>
        /// The selected attributes; a selected group gives the attributes below it that are not in
        /// use.
        /// </summary>
        public IEnumerable<IAttributeDescriptor> GetSelectedAttributes()
        {
            if (TreeViewModel == null)
            {
                return Enumerable.Empty<IAttributeDescriptor>();
            }

            // Only item containers count: each expands to its attributes, and only
            // descriptor-backed ones are kept. Distinct drops a descriptor reached twice, for
            // example through a group and also through a selected child. ToList fixes the result
            // so later selection changes do not alter it.
            return TreeViewModel.Selection.OfType<AttributePickerItemContainer>()
                .SelectMany(container => container.GetAttributes())
                .OfType<IDescriptorAttribute>()
                .Select(attribute => attribute.AttributeDescriptor)
                .Distinct()
                .ToList();
        }

        public void HideOnly(IEnumerable<string> stringIds)
        {
            TreeViewModel?.HideOnly(stringIds);
        }

        public void HideIfExists(IEnumerable<string> stringIds)
        {
            TreeViewModel?.HideTreeViewItemsFor(stringIds);
        }

        public IEnumerable<IAttributeDescriptor> GetAvilableAttributes()
        {
            return TreeViewModel?.GetAvilableAttributes() ?? Enumerable.Empty<IAttributeDescriptor>();
        }

        private void OnTreeSelectionChanged(IEnumerable<object> selection)
        {
            // Items that are not containers are skipped, so with several items selected only the
            // first container's model is passed on.
            SelectionChanged.Fire(selection.OfType<AttributePickerItemContainer>().Select(container => container.Model).FirstOrDefault());
        }
    }
}
