/*
 * Holds a value, the last persisted value, and a loader that returns a bool.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IValueAttribute
    {
        object Value { get; set; }
        object LastPersistedValue { get; }
        bool LoadValue(object value);
    }
}
