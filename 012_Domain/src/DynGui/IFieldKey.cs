/*
 * Identifies a field by its flag, group, group element and field numbers.
 */
namespace Domain.DynGui
{
    public interface IFieldKey
    {
        string FlagNo { get; }
        string GroupNo { get; }
        string GroupElementNo { get;}
        string FieldNo { get; }
    }
}
