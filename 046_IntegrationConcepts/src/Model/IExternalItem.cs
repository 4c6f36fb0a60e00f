/*
 * Adds to the read-only item an Id, key-parameter and editable flags, SetElementValue per
 * attribute definition and CommitChanges; both skip missing and read-only parameters unless the
 * caller passes false.
 */
namespace Integration.Concepts.Model
{
    public interface IExternalItem : IReadOnlyExternalItem
    {
        string Id { get;  }
        bool IsKeyParamDefined { get; }
        bool IsEditable { get; }
        
        bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true,
            bool skipReadOnlyParam = true);
        bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true);
    }
}
