using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Ninject;
using Ninject.Activation;

namespace Desktop.Common.Configuration
{
    public static class ColumnBuilderNinjectFactory
    {
        /// <summary> Creates the data provider service for attributes. </summary>
        /// <param name="context"> The ninject context. </param>
        /// <returns> An instance of a data provider service. </returns>
        public static IAttributeDataProvider CreateAttributeDataProvider(IContext context)
        {
            // The empty builders give a provider with no attribute hierarchy or descriptors of its
            // own.
            var hierarchyBuilder = new EmptyAvailableAttributeHierarchyBuilder();
            var attributeDescriptorBuilder = new EmptyAttributeDescriptorBuilder();

            // The picker configuration comes from the kernel, so it follows the binding that reads
            // the user's maximum column count.
            return new AttributeDescriptorDataProvider(
                hierarchyBuilder,
                new NeverReadOnlyRuleProvider(),
                new GridAttributeFactory(attributeDescriptorBuilder),
                context.Kernel.Get<AttributePickerConfiguration>());
        }
    }
}
