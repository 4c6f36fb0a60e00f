/*
 * Availability rule that rejects attributes whose control type is RichText and accepts every other
 * control type.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM
{
    public class NoRichTextAvailabilityRule : IHierarchyBuilderAvailabilityRule
    {

        public bool IsLegal(AttributeDefinition attributeDefinition)
        {
            return !(attributeDefinition.ControlType == ControlType.RichText);
        }
    }
}
