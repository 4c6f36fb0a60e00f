using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// A picker attribute made from an attribute descriptor: id, label, group and help text are the
    /// descriptor's; with UseAttributeDefinitionValue the definition decides whether it is read-only.
    /// </summary>
    public class DescriptorAttribute : Attribute, IDescriptorAttribute
    {
        public DescriptorAttribute(IAttributeDescriptor attributeDescriptor, InclusionState includedState, int defaultPosition, IsReadOnlyOverride isReadOnly)
            : base(includedState, defaultPosition, attributeDescriptor.StringId, attributeDescriptor.Label, attributeDescriptor.GroupName, attributeDescriptor.LabelHelpText, isReadOnly)
        {
            AttributeDescriptor = attributeDescriptor;
            if (isReadOnly == IsReadOnlyOverride.UseAttributeDefinitionValue)
            {
                IsReadOnly = attributeDescriptor.Attribute?.IsReadOnly ?? false;
            }
        }

        public IAttributeDescriptor AttributeDescriptor { get; }
    }
}
