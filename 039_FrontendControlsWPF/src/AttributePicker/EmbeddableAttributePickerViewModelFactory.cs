/*
 * Collects the checks and runtime attributes a host registers, then builds a new, already
 * populated embedded picker on each CreateViewModel call. The registrations live in fields that
 * CreateViewModel reads when it builds the data provider and the tree, so they should be made
 * before it is called. The availability check filters both the hierarchy and the runtime
 * attributes, while the in-use check goes to the tree factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.Preferences;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Makes the embedded attribute trees of one attribute source: what the hierarchy builder
    /// offers that passes the availability check, plus the registered runtime attributes; attributes
    /// in use start hidden.
    /// </summary>
    public class EmbeddableAttributePickerViewModelFactory : IEmbeddableAttributePickerViewModelFactory
    {
        private readonly IViewFirstAttributeTreeWidgetFactory treeWidgetFactory;
        private readonly IAvailableAttributeHierarchyBuilder hierarchyBuilder;
        private readonly IUserPreferenceService userPreferenceService;
        private readonly IAttributeFactory attributeFactory;
        private readonly IReadOnlyRuleProvider readOnlyRuleProvider;
        /// <summary>
        /// The defaults mark nothing as in use, every attribute as available and add no runtime
        /// attributes, so CreateViewModel works without any registration.
        /// </summary>
        private Func<IAttribute, bool> isInUse = attribute => false;
        private Func<string, bool> isAvailable = stringId => true;
        private IList<IAttributeDescriptor> runtimeAttributes = new List<IAttributeDescriptor>();

        public EmbeddableAttributePickerViewModelFactory(IViewFirstAttributeTreeWidgetFactory treeWidgetFactory, IAvailableAttributeHierarchyBuilder hierarchyBuilder,
            IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder, IUserPreferenceService userPreferenceService, IAttributeFactory attributeFactory,
            IReadOnlyRuleProvider readOnlyRuleProvider)
        {
            this.treeWidgetFactory = treeWidgetFactory;
            this.hierarchyBuilder = hierarchyBuilder;
            this.userPreferenceService = userPreferenceService;
            // Without an injected attribute factory, one is built from the descriptor builder,
            // which is otherwise unused here.
            this.attributeFactory = attributeFactory ?? new AttributeFactory(descriptorBuilder);
            this.readOnlyRuleProvider = readOnlyRuleProvider;
        }

        public void RegisterInUseCheck(Func<IAttribute, bool> isInUseFuncToUse)
        {
            // A null check restores the default instead of being stored, so isInUse and
            // isAvailable can always be invoked.
            isInUse = isInUseFuncToUse ?? (attribute => false);
        }

        public void RegisterIsAvailableCheck(Func<string, bool> isAttributeAvailable)
        {
            isAvailable = isAttributeAvailable ?? (stringId => true);
        }

        public void RegisterRuntimeAttributes(IEnumerable<IAttributeDescriptor> runtimeAttributes)
        {
            // The sequence is copied with ToList, so later changes to the caller's collection do
            // not reach new pickers; null clears the list.
            this.runtimeAttributes = (runtimeAttributes ?? Enumerable.Empty<IAttributeDescriptor>()).ToList();
        }

        public IEmbeddableAttributePickerViewModel CreateViewModel()
        {
            var dataProvider = new AttributeDescriptorDataProvider(hierarchyBuilder, readOnlyRuleProvider, attributeFactory,
                new AttributePickerConfiguration(userPreferenceService.GetMaxListColumns()));
            dataProvider.RegisterIsAvailableAttributeFilter(descriptor => isAvailable(descriptor.StringId));
            // Runtime attributes pass the same availability check as the hierarchy. Each is made
            // into an attribute, read-only where the rule provider says so. ClearExisting.Yes
            // makes them replace any custom unused attributes the provider already held.
            dataProvider.RegisterCustomUnusedAttributes(
                runtimeAttributes.Where(descriptor => isAvailable(descriptor.StringId))
                    .Select(descriptor => (IAttribute)attributeFactory.CreateFrom(descriptor, null, readOnlyRuleProvider.IsReadOnly(descriptor.Attribute))),
                ClearExisting.Yes);

            // The tree factory gets the in-use check and is told not to hide items on double
            // click; Populate then builds the tree, so the returned picker is ready to use.
            var viewModel = new EmbeddableAttributePickerViewModel(treeWidgetFactory.WithInUseFunc(isInUse).WithHideOnDoubleClickRule(HideItemsOnDoubleClick.No));
            viewModel.Populate(dataProvider);
            return viewModel;
        }
    }
}
