/*
 * Read side of an external item: a label, reading an element value by attribute definition,
 * optionally in a requested type and unit, and checking whether the element has a parameter.
 */
namespace Integration.Concepts.Model
{
    public interface IReadOnlyExternalItem
    {
        string Label { get; }
        
        ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition);
        ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType);
        
        bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition);
    }
}
