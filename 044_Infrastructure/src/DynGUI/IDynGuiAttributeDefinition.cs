/*
 * Inverse related-item definition that also links an attribute to its form field and its form
 * element.
 */
using Infrastructure.ORM.Relations;

namespace Infrastructure.DynGUI
{
    public interface IDynGuiAttributeDefinition : ISingleInverseRelatedItemDefinition, IRelatedItemDefinitionBase
    {
        IFieldDefinition Field { get; }

        IElementDefinition Element { get; }
    }
}
