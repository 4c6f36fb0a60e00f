/*
 * Display proxy driven by a field definition: it hides the label and takes its ids from the field.
 */
using Infrastructure.DynGUI;

namespace Infrastructure.ORM.Attribute
{
    public class DynUIAttributeDefinitionProxy : DisplayableAttributeDefinitionProxy
    {
        public DynUIAttributeDefinitionProxy(AttributeDefinition attributeDefinition, IFieldDefinition fieldDefinition)
            : base(attributeDefinition)
        {
            // A non-null empty override, so the inner label is not shown.
            Label = string.Empty;
            Id = fieldDefinition.Id;
            EnabledDisabledById = fieldDefinition.EnabledDisabledById;
        }
    }
}
