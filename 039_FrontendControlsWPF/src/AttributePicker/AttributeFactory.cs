using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Makes the picker's attributes from attribute descriptors: the offered ones (with their
    /// default state and position) and the chosen ones. The grid's GridAttributeFactory does the
    /// same with widths and data formats.
    /// </summary>
    public class AttributeFactory : IContextAwareAttributeFactory
    {
        public AttributeFactory(IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder)
        {
            DescriptorBuilder = descriptorBuilder;
        }

        public IItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; }

        public IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttributeDescriptor> attributeDescriptors)
        {
            return attributeDescriptors.Where(descriptor => descriptor != null).Select(CreateFrom).ToList();
        }

        public IIncludedAttribute CreateFrom(IAttributeDescriptor attributeDescriptor)
        {
            return new IncludedDescriptorAttribute(attributeDescriptor.StringId, attributeDescriptor.GroupName, attributeDescriptor.LabelHelpText,
                attributeDescriptor.Label, attributeDescriptor, false);
        }

        /// <summary>
        /// Without a stored default the attribute is offered unchecked and without position.
        /// </summary>
        public IDescriptorAttribute CreateFrom(IAttributeDescriptor descriptor, IAttributeDefault attributeDefault, IsReadOnlyOverride readonlyValue)
        {
            return attributeDefault == null
                       ? new DescriptorAttribute(descriptor, InclusionState.OptionalDefaultOff, -1, readonlyValue)
                       : new DescriptorAttribute(descriptor, attributeDefault.State, attributeDefault.Position, readonlyValue);
        }

        /// <summary>
        /// A descriptor attribute gets the descriptor the builder knows under its id (its own when
        /// the builder has none); other attributes keep their id and texts.
        /// </summary>
        public IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unused)
        {
            return unused.Select(CreateFrom).ToList();
        }

        public IIncludedAttribute CreateFrom(IAttribute included)
        {
            var mandatory = included.State == InclusionState.Mandatory || included.State == InclusionState.MandatoryInternal;
            IIncludedAttribute result;
            var descriptorAttribute = included as IDescriptorAttribute;
            if (descriptorAttribute != null)
            {
                var descriptor = DescriptorBuilder?.GetAttributeDescriptorByStringId(included.StringId) ?? descriptorAttribute.AttributeDescriptor;
                result = new IncludedDescriptorAttribute(descriptor.StringId, descriptor.GroupName, descriptor.LabelHelpText, descriptor.Label, descriptor, mandatory);
            }
            else
            {
                result = new IncludedAttribute(included.StringId, included.GroupName, included.HelpText, included.Label, mandatory);
            }

            result.CurrentPosition = included.CurrentPosition;
            result.DefaultPosition = included.DefaultPosition;
            return result;
        }

        /// <summary>
        /// The chosen attributes with the positions of their stored defaults.
        /// </summary>
        public IEnumerable<IIncludedAttribute> CreateFrom(IEnumerable<IAttribute> unused, IEnumerable<IAttributeDefault> attributeDefaults)
        {
            var defaults = attributeDefaults.ToList();
            var result = CreateFrom(unused).ToList();
            foreach (var attribute in result)
            {
                var attributeDefault = defaults.FirstOrDefault(d => string.Equals(d.StringId, attribute.StringId, System.StringComparison.OrdinalIgnoreCase));
                if (attributeDefault != null)
                {
                    attribute.CurrentPosition = attributeDefault.Position;
                }
            }

            return result;
        }
    }
}
