/*
 * Rejects attributes whose displayable form uses a rich-text control.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.AvailabilityRules
{
    public class NoRichTextAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {
        public bool IsLegal(IAttributeDefinition attributeDefinition)
        {
            // The result starts as false, so a definition that is not an AttributeDefinition fails
            // this rule instead of passing it.
            var isLegal = false;
            if (attributeDefinition is AttributeDefinition definition)
            {
                isLegal = definition.AsDisplayableAttributeDefinition().ControlType != ControlType.RichText;
            }

            return isLegal;
        }

    }
}
