/*
 * Exposes the untyped descriptor provider as an IAttributeDataProvider for one DbParametricItem
 * entity type; the constructor adds no logic and passes all four arguments to the base class.
 */
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.AttributePicker
{
	public class AttributeDescriptorDataProviderT<TEntityType> : AttributeDescriptorDataProvider, IAttributeDataProvider<TEntityType> where TEntityType : DbParametricItem
	{
		public AttributeDescriptorDataProviderT (IAvailableAttributeHierarchyBuilder<TEntityType> builder, IReadOnlyRuleProvider readOnlyRuleProvider, IContextAwareAttributeFactory<TEntityType> attributeFactory, AttributePickerConfiguration configuration)
			: base (builder, readOnlyRuleProvider, attributeFactory, configuration)
		{
		}
	}
}
