using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// An attribute in use that keeps the descriptor it was made from.
    /// </summary>
    public class IncludedDescriptorAttribute : IncludedAttribute, IIncludedDescriptorAttribute
    {
        public IncludedDescriptorAttribute(string id, string groupName, string helpText, string label, IAttributeDescriptor attributeDescriptor, bool mandatory)
            : base(id, groupName, helpText, label, mandatory)
        {
            AttributeDescriptor = attributeDescriptor;
        }

        public IAttributeDescriptor AttributeDescriptor { get; }
    }
}
