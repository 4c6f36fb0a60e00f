/*
 * Read-only view of an attribute definition: its group, ids, label texts, type, digits and
 * precision, and help text. CanAssignData checks whether a value can be assigned and returns the
 * reason through an out string.
 */
namespace Infrastructure.ORM
{
    public interface IAttributeDefinition
    {
        string AttributeGroup { get; }
        bool IsReadOnly { get; }
        string StringId { get; }
        string PublicId { get; }
        string Label { get; }
        string LongLabel { get; }
        string LabelDescription { get; }
        AttributeType AttributeType { get; }
        int NumberOfDigits { get; }
        int Precision { get; }
        string HelpText { get; }

        bool CanAssignData(object valueToAssign, out string errorMessage);
    }
}
